/*
 * Wraps one COM view opened by its trimmed view ID and forwards record and field calls to it,
 * addressing fields by numeric ID. Open must succeed before any other member is used, since those
 * members dereference the view directly. Close and the finalizer release the COM object and null
 * it, so a second Close does nothing. Compose passes the view the handles it is composed with,
 * ordered to match the view's own composite names.
 */
using System;
using System.Runtime.InteropServices;

namespace DownloadRates
{
    public class AccpacViewHandle
    {
        private readonly string _viewId;
        private AccpacCOMAPI.AccpacView _view;

        public AccpacViewHandle(string viewId)
        {
            _viewId = viewId.Trim();
        }

        public AccpacCOMAPI.AccpacView View => _view;

        public void Open(AccpacCOMAPI.AccpacDBLink link)
        {
            link.OpenView(_viewId, out _view);
        }

        public void Compose(params AccpacViewHandle[] views)
        {
            if (View != null && views != null)
            {
                var composites = Composites(views);
                View.Compose(ref composites);
            }
        }

        public void Close()
        {
            if (View == null) return;
            _view.Close();
            if (Marshal.IsComObject(_view)) Marshal.FinalReleaseComObject(_view);
            _view = null;
        }

        /// <summary>
        /// Each slot of the result follows the view's CompositeNames order and gets the handle
        /// whose trimmed view ID matches that name; names without a matching handle leave null in
        /// their slot, and null is returned when the view has no composite names. Every handle
        /// passed must already be open.
        /// </summary>
        private object Composites(params AccpacViewHandle [] views)
        {
            var compositeNames = View.CompositeNames;
            if (compositeNames == null) return null;
            if (compositeNames.Count < 1) return null;
            var composites = new object[compositeNames.Count];
            for (var i = 0; i < compositeNames.Count; i++)
            {
                foreach (var view in views)
                {
                    var viewId = compositeNames.Item(i).Trim();
                    if (!view.View.ViewID.Trim().Equals(viewId)) continue;
                    composites[i] = view.View;
                    break;
                }
            }

            // The names collection is released once the array is built, when it is a COM object.
            if (Marshal.IsComObject(compositeNames)) Marshal.FinalReleaseComObject(compositeNames);
            return composites;
        }

        public void PutValue(int idx, object value, bool verify)
        {
            Field(idx).SetValue(value, verify);
        }

        public object GetValue(int idx)
        {
            return Field(idx).Value;
        }

        public bool Read()
        {
            return View.Read();
        }

        public void Browse(string filter, bool ascending)
        {
            View.Browse(filter, ascending);
        }

        public bool Fetch()
        {
            return View.Fetch();
        }

        public void RecordClear()
        {
            View.RecordClear();
        }

        public void Insert()
        {
            View.Insert();
        }

        public void Update()
        {
            View.Update();
        }

        public void Process()
        {
            View.Process();
        }

        public bool UnpostedRevisions => View.UnpostedRevisions;

        public AccpacCOMAPI.AccpacViewField Field(int idx)
        {
            return View.Fields.get_FieldByID(idx);
        }

        ~AccpacViewHandle()
        {
            Close();
        }
    }
}
