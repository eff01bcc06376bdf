/*
 * Exercises the rate download against the in-memory Sage object. Each test builds rate tables with
 * the Table helper, pushes them through Sage.Update with a fresh Sage.Log(), and then reads back
 * the CSCRH and CSCRD rows or the log text. Disposing the Sage instance at the end of each using
 * block ends that test's session. The last two tests use Logging on its own to cover the retry
 * backoff and the log file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Xunit;

namespace DownloadRates.Tests
{
    /// <summary>
    /// Signing on to the Sage 300 stand-in, inserting rates and average rates, retries and the log.
    /// </summary>
    public class RateTableTests
    {
        /// <summary>
        /// Every rate built here gets a Spread of 0.25. The average-rate test relies on this,
        /// because it expects the spread from its settings instead.
        /// </summary>
        private static AccpacRateTable Table(string functional, string rateType, params (string source, decimal rate, DateTime date)[] rates) =>
            new AccpacRateTable
            {
                Functional = functional, RateType = rateType, Description = "Test rates", RateSource = "https://rates.test/",
                Rates = rates.Select(r => new AccpacRate {Source = r.source, ActualRate = r.rate, Date = r.date, Spread = 0.25M}).ToList()
            };

        [Fact]
        public void SignOnWithGoodAndWrongPassword()
        {
            using (new Sage())
            {
                var link = new AccpacLink {CompanyId = "SAMINC", UserId = "ADMIN", Password = "ADMIN"};
                // Login reports failure by returning false and writing to the log it is given, not
                // by throwing. The wrong-password case below checks the message and the Errors
                // flag on a fresh log.
                Assert.True(link.Login(Sage.Log()));
                Assert.Equal("Sample Company Inc.", link.Session.CompanyName);
                link.Logoff();

                var log = Sage.Log();
                link.Password = "WRONG";
                Assert.False(link.Login(log));
                Assert.Contains("Invalid user ID or password", log.Text);
                Assert.True(log.Errors);
                link.Logoff();
            }
        }

        [Fact]
        public void NewTableTakesTheSettingsAndStoresTheReciprocalRounded()
        {
            using (var sage = new Sage())
            {
                // These values must come back unchanged in the DATEMATCH and RATEOPER columns. The
                // log names them as "Previous Date" and "Divide".
                var settings = new Settings {DateMatch = 3, RateOperator = 2};
                var log = Sage.Log();
                sage.Update(settings, log, new[] {Table("CAD", "SP", ("USD", 0.7M, sage.Day))});

                var header = sage.Rows("CSCRH").Single();
                Assert.Equal(new[] {"CAD", "SP", "Test rates", "3", "2", "https://rates.test/"},
                    new[] {"HOMECUR", "RATETYPE", "TABLEDESC", "DATEMATCH", "RATEOPER", "RATESRCE"}.Select(n => (string)header.Attribute(n)));
                Assert.Contains("Date Matching Previous Date and Rate Operator Divide", log.Text);
                // The stored rate is the reciprocal of 0.7, rounded to 7 decimals: 1 / 0.7 =
                // 1.42857142… becomes 1.4285714. The spread stays 0.25.
                Assert.Equal(Tuple.Create(1.4285714M, 0.25M), sage.Rate("CAD", "SP", "USD", sage.Day));
            }
        }

        [Fact]
        public void ARateThatRoundsToZeroIsRefused()
        {
            using (var sage = new Sage())
            {
                var log = Sage.Log();
                // Rounded to 7 decimals, 0.00000004 becomes 0, so that rate is refused. The USD
                // rate in the same table is still inserted, which shows the refusal applies to one
                // rate only.
                sage.Update(new Settings(), log, new[] {Table("CAD", "SP", ("JPY", 0.00000004M, sage.Day), ("USD", 1.35M, sage.Day))});
                Assert.Null(sage.Rate("CAD", "SP", "JPY", sage.Day));
                Assert.Contains("The rate 0.00000004 rounded to 7 decimals is not greater than zero", log.Text);
                Assert.NotNull(sage.Rate("CAD", "SP", "USD", sage.Day));
            }
        }

        [Fact]
        public void ExistingRatesAreLeftAloneInAnExistingTable()
        {
            using (var sage = new Sage())
            {
                var settings = new Settings();
                sage.Update(settings, Sage.Log(), new[] {Table("CAD", "SP", ("USD", 1.35M, sage.Day))});
                var log = Sage.Log();
                // The second update repeats today's date with a different rate and adds tomorrow.
                // The header row is reused, today's 1.35 is kept, and only the new date is
                // inserted.
                sage.Update(settings, log, new[] {Table("CAD", "SP", ("USD", 1.40M, sage.Day), ("USD", 1.41M, sage.Day.AddDays(1)))});

                Assert.Single(sage.Rows("CSCRH"));
                Assert.Equal(1.35M, sage.Rate("CAD", "SP", "USD", sage.Day).Item1);
                Assert.Equal(1.41M, sage.Rate("CAD", "SP", "USD", sage.Day.AddDays(1)).Item1);
                Assert.Contains("already exists", log.Text);
            }
        }

        [Fact]
        public void CurrencyCodeMappingIsAppliedOnInsert()
        {
            using (var sage = new Sage())
            {
                // The currency DOL has to exist before it can be a mapping target, since a missing
                // currency code is logged as an error, as the next test shows.
                sage.Add(new XElement("CSCCD", new XAttribute("CURID", "DOL"), new XAttribute("CURNAME", "Dollar")));
                var settings = new Settings
                {
                    CurrencyCodeMappings = {new CurrencyCodeMapping {FromCurrencyCode = "USD", ToCurrencyCode = "DOL"}}
                };
                // The mapping rewrites USD to DOL in both places it occurs: as the functional
                // currency of the first table and as the source currency of the second.
                sage.Update(settings, Sage.Log(), new[] {Table("USD", "SP", ("CAD", 0.74M, sage.Day)), Table("CAD", "SP", ("USD", 1.35M, sage.Day))});
                Assert.Equal(0.74M, sage.Rate("DOL", "SP", "CAD", sage.Day).Item1);
                Assert.Equal(1.35M, sage.Rate("CAD", "SP", "DOL", sage.Day).Item1);
            }
        }

        [Fact]
        public void AnUndefinedCurrencyOrRateTypeIsAnError()
        {
            using (var sage = new Sage())
            {
                var log = Sage.Log();
                // The NZD error does not block the USD rate in the same table. The table with rate
                // type XX gets no header row at all.
                sage.Update(new Settings(), log, new[] {Table("CAD", "SP", ("NZD", 0.8M, sage.Day), ("USD", 1.35M, sage.Day)), Table("CAD", "XX", ("USD", 1.35M, sage.Day))});
                Assert.Contains("Currency Code NZD does not exist.", log.Text);
                Assert.Contains("Rate Type XX does not exist.", log.Text);
                Assert.True(log.Errors);
                Assert.NotNull(sage.Rate("CAD", "SP", "USD", sage.Day));
                Assert.DoesNotContain(sage.Rows("CSCRH"), h => (string)h.Attribute("RATETYPE") == "XX");
            }
        }

        [Fact]
        public void CancelStopsBeforeTheHeaderIsWritten()
        {
            using (var sage = new Sage())
            {
                var log = Sage.Log();
                // With Canceled set before the update, nothing is written, neither CSCRH nor CSCRD
                // rows.
                log.Canceled = true;
                sage.Update(new Settings(), log, new[] {Table("CAD", "SP", ("USD", 1.35M, sage.Day))});
                Assert.Empty(sage.Rows("CSCRH"));
                Assert.Empty(sage.Rows("CSCRD"));
            }
        }

        [Fact]
        public void AverageRatesOfLastMonthAreStoredOnTheFirstOfThisMonth()
        {
            using (var sage = new Sage())
            {
                var views = new AccpacCurrencyViews();
                var settings = new Settings {CurrencyRates = {new CurrencyRate {Functional = "CAD", Source = "USD", Ratetype = "SP", AverageRatetype = "AV", Spread = 0.5M}}};
                // Only the two rates dated inside last month count toward the average. The rate on
                // the first of this month and the one on the day before last month fall outside
                // it.
                sage.Update(settings, Sage.Log(), new[]
                {
                    Table("CAD", "SP", ("USD", 1.30M, views.FirstDayOfLastMonth), ("USD", 1.40M, views.LastDayOfLastMonth),
                        ("USD", 2.00M, views.FirstDayOfThisMonth), ("USD", 3.00M, views.FirstDayOfLastMonth.AddDays(-1)))
                });

                var log = Sage.Log();
                // Passing null tables together with a delegate runs only the average-rate step,
                // which is given the views.
                sage.Update(settings, log, null, v => new AccpacRateTable().InsertAverageRates(settings, log, v));
                // (1.30 + 1.40) / 2 = 1.35, stored on the first of this month. The spread is 0.5
                // from the settings, not the 0.25 carried by the daily rates.
                Assert.Equal(Tuple.Create(1.35M, 0.5M), sage.Rate("CAD", "AV", "USD", views.FirstDayOfThisMonth));
                var average = sage.Rows("CSCRH").Single(h => (string)h.Attribute("RATETYPE") == "AV");
                Assert.Equal("Test rates", (string)average.Attribute("TABLEDESC"));
                // The new AV header copies its description and date matching from the SP table.
                Assert.Equal("3", (string)average.Attribute("DATEMATCH"));

                log = Sage.Log();
                // Running the average step again leaves a single AV rate and logs no errors.
                sage.Update(settings, log, null, v => new AccpacRateTable().InsertAverageRates(settings, log, v));
                Assert.Single(sage.Rows("CSCRD"), r => (string)r.Attribute("RATETYPE") == "AV");
                Assert.False(log.Errors, log.Text);
            }
        }

        [Fact]
        public void AnAverageWithoutADailyTableIsAnError()
        {
            using (var sage = new Sage())
            {
                var settings = new Settings {CurrencyRates = {new CurrencyRate {Functional = "CAD", Source = "USD", Ratetype = "SP", AverageRatetype = "AV"}}};
                var views = new AccpacCurrencyViews();
                // The daily rate row is written directly, without a matching CSCRH header for CAD
                // and SP. That is why the average step reports that no rate table is defined.
                sage.Add(new XElement("CSCRD", new XAttribute("HOMECUR", "CAD"), new XAttribute("RATETYPE", "SP"), new XAttribute("SOURCECUR", "USD"),
                    new XAttribute("RATEDATE", views.LastDayOfLastMonth.ToString("yyyyMMdd")), new XAttribute("RATE", "1.3"), new XAttribute("SPREAD", "0")));
                var log = Sage.Log();
                sage.Update(settings, log, null, v => new AccpacRateTable().InsertAverageRates(settings, log, v));
                Assert.Contains("There is no rate table defined for functional currency CAD and rate type SP", log.Text);
                Assert.Null(sage.Rate("CAD", "AV", "USD", views.FirstDayOfThisMonth));
            }
        }

        [Fact]
        public void BackoffStopsOncePastTheMaximumDelay()
        {
            var log = new Logging {Delay = 0, MaximumDelay = 0};
            // With Delay and MaximumDelay both 0, the first backoff already goes past the maximum.
            // It returns false, sets MaximumDelayTimeReached and sets the exit code to Notes.
            Assert.False(log.BinaryExponentialBackoff(1));
            Assert.True(log.MaximumDelayTimeReached);
            Assert.Equal(Logging.ExitCodes.Notes, log.ExitCode);

            log = new Logging {Delay = 0, MaximumDelay = 1, Canceled = true};
            // When canceled, backoff also returns false, but MaximumDelayTimeReached stays false,
            // so the two kinds of stop can be told apart.
            Assert.False(log.BinaryExponentialBackoff(1));
            Assert.False(log.MaximumDelayTimeReached);
        }

        [Fact]
        public void TheLogFileKeepsTheNesting()
        {
            // A unique temporary folder makes sure Logging writes exactly one file there, so the
            // Single call can find it. The folder is deleted at the end.
            var folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            var log = new Logging {LogFilePath = folder};
            log.Append("Started.");
            log.Nesting++;
            log.Append("Inserted.", System.Diagnostics.EventLogEntryType.Error);
            var lines = File.ReadAllLines(Directory.GetFiles(folder).Single());
            Assert.EndsWith(" Started.", lines[0]);
            // One level of Nesting puts four more spaces ahead of the text. Logging an Error entry
            // raises the exit code to Fail.
            Assert.EndsWith("     Inserted.", lines[1]);
            Assert.Equal(Logging.ExitCodes.Fail, log.ExitCode);
            Directory.Delete(folder, true);
        }
    }
}
