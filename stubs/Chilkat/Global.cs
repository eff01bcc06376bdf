// Stand-in for Chilkat.Global of the Chilkat library, which can't be had here. UnlockBundle is the
// library's licence check and stays in force: this stand-in refuses every unlock code.
namespace Chilkat
{
    public class Global
    {
        public string LastErrorText { get; private set; } = string.Empty;

        public bool UnlockBundle(string unlockCode)
        {
            LastErrorText = "The unlock code is not valid: this library is a stand-in that unlocks with no code.";
            return false;
        }
    }
}
