/*
 * Runs each provider's Download against a FeedServer serving a hand-built answer, writes the
 * tables through Sage.Update into a copy of the sample company, then reads the stored rates back
 * for sage.Day. Most tests ask for three pairs: a direct rate read from the feed, its reverse as
 * the reciprocal, and a cross rate between two feed currencies with a 10% adjustment, all rounded
 * to seven decimals. The request each provider sent is checked as well, for its user agent, query
 * or key header. The last three tests cover failures: an answer marked unsuccessful, a server that
 * keeps failing, and pairs the feed cannot supply.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace DownloadRates.Tests
{
    /// <summary>
    /// Each provider's download job, from a feed served on 127.0.0.1 into the Sage 300 stand-in.
    /// </summary>
    public class ProviderTests
    {
        /// <summary>
        /// Builds one item for each target, each giving the home-currency value of one unit of that
        /// target on day.
        /// </summary>
        private static string RssCb(string home, DateTime day, params (string target, string value)[] rates) =>
            "<rdf:RDF xmlns:rdf='http://www.w3.org/1999/02/22-rdf-syntax-ns#' xmlns='http://purl.org/rss/1.0/' xmlns:cb='http://www.cbwiki.net/wiki/index.php/Specification_1.2/'>" +
            string.Concat(rates.Select(r =>
                "<item><cb:statistics><cb:exchangeRate><cb:value decimals='4'>" + r.value + "</cb:value>" +
                "<cb:baseCurrency>" + home + "</cb:baseCurrency><cb:targetCurrency>" + r.target + "</cb:targetCurrency>" +
                "<cb:observationPeriod>" + day.ToString("yyyy-MM-dd") + "</cb:observationPeriod></cb:exchangeRate></cb:statistics></item>")) +
            "</rdf:RDF>";

        /// <summary>
        /// The direct pair (home per source, with spread), the reversed pair (its reciprocal), and the
        /// cross rate (through the home currency, with a 10% adjustment).
        /// </summary>
        private static List<CurrencyRate> Pairs(string home, string source, string other) => new List<CurrencyRate>
        {
            Sage.Pair(home, source, 0.01M),
            Sage.Pair(source, home),
            Sage.Pair(other, source, 0, 10)
        };

        /// <summary>
        /// Worked with the Bank of Canada numbers: CAD per USD is 1.35 with spread 0.01; USD per
        /// CAD is 1/1.35 = 0.7407407; EUR per USD is 1.35 / 1.5 = 0.9, and times 1.1 that gives
        /// 0.99.
        /// </summary>
        private static void AssertPairs(Sage sage, string home, string source, string other, decimal sourceRate, decimal otherRate)
        {
            // Only the direct pair's spread is checked, because the other two pairs were made with
            // no spread.
            Assert.Equal(Tuple.Create(decimal.Round(sourceRate, 7), 0.01M), sage.Rate(home, "SP", source, sage.Day));
            Assert.Equal(decimal.Round(1 / sourceRate, 7), sage.Rate(source, "SP", home, sage.Day).Item1);
            Assert.Equal(decimal.Round(sourceRate / otherRate * 1.1M, 7), sage.Rate(other, "SP", source, sage.Day).Item1);
        }

        [Fact]
        public void BankOfCanada()
        {
            using (var sage = new Sage())
            using (var feed = new FeedServer(RssCb("CAD", sage.Day, ("USD", "1.3500"), ("EUR", "1.5000"))))
            {
                var settings = new Settings {CurrencyRates = Pairs("CAD", "USD", "EUR")};
                settings.BankOfCanada.Url = feed.Url;
                var log = Sage.Log();
                sage.Update(settings, log, settings.BankOfCanada.Download(settings.CurrencyRates, log, "Bank of Canada"));
                AssertPairs(sage, "CAD", "USD", "EUR", 1.35M, 1.5M);
                // The Bank of Canada request goes out with the user agent curl.
                Assert.Equal("curl", feed.Requests[0].UserAgent);
            }
        }

        /// <summary>
        /// The Reserve Bank of Australia's feed as the bank publishes it: units of the target currency
        /// for one Australian dollar, value and date one level deeper than in the Bank of Canada's.
        /// </summary>
        private static string RbaFeed(DateTime day, params (string target, string value)[] rates) =>
            "<rdf:RDF xmlns:rdf='http://www.w3.org/1999/02/22-rdf-syntax-ns#' xmlns='http://purl.org/rss/1.0/' xmlns:cb='http://www.cbwiki.net/wiki/index.php/RSS-CB_1.2_RDF_Schema'>" +
            "<channel><title>RBA exchange rates</title></channel>" +
            string.Concat(rates.Select(r =>
                "<item><title>" + r.target + "</title><cb:statistics rdf:parseType='Resource'><cb:country>AU</cb:country>" +
                "<cb:exchangeRate rdf:parseType='Resource'><cb:observation rdf:parseType='Resource'><cb:value>" + r.value +
                "</cb:value><cb:unit>AUD</cb:unit><cb:decimals>4</cb:decimals></cb:observation>" +
                "<cb:baseCurrency>AUD</cb:baseCurrency><cb:targetCurrency>" + r.target + "</cb:targetCurrency>" +
                "<cb:rateType>4.00 pm foreign exchange rates</cb:rateType><cb:observationPeriod rdf:parseType='Resource'>" +
                "<cb:frequency>daily</cb:frequency><cb:period>" + day.ToString("yyyy-MM-dd") + "</cb:period></cb:observationPeriod>" +
                "</cb:exchangeRate></cb:statistics></item>")) +
            "</rdf:RDF>";

        /// <summary>
        /// The U.S. Federal Reserve's feed for one currency, its value in that currency per US$1. The
        /// feed addresses are fixed in USFedSettings, so the test points the Canadian dollar's at the
        /// local server and drops the others.
        /// </summary>
        [Fact]
        public void USFederalReserve()
        {
            using (var sage = new Sage())
            using (var feed = new FeedServer(
                "<rdf:RDF xmlns:rdf='http://www.w3.org/1999/02/22-rdf-syntax-ns#' xmlns='http://purl.org/rss/1.0/' xmlns:cb='http://www.cbwiki.net/wiki/index.php/Specification_1.1'>" +
                "<item><cb:statistics><cb:otherStatistic><cb:value units='Currency:_Per_USD' unit_mult='1'>1.3800</cb:value>" +
                "<cb:coverage>Canada -- Spot Exchange Rate, Canadian $/US$</cb:coverage><cb:observationPeriod>2026-11-16</cb:observationPeriod>" +
                "</cb:otherStatistic></cb:statistics></item></rdf:RDF>"))
            {
                // Both directions use one feed: the feed value 1.38 is read as CAD per USD, so USD
                // per CAD is 1/1.38 = 0.7246377.
                var settings = new Settings {Provider = Settings.RateProviders.USFed, CurrencyRates = {Sage.Pair("CAD", "USD"), Sage.Pair("USD", "CAD")}};
                // _urlMap is a private dictionary from currency code to feed address; after
                // clearing it, CAD is the only feed, and it points at the local server.
                var urls = Ui.Get<Dictionary<string, string>>(settings.USFed, "_urlMap");
                urls.Clear();
                urls.Add("CAD", feed.Url);
                var log = Sage.Log();
                // This provider also takes the currency list, read here from Currencies.xml.
                sage.Update(settings, log, settings.USFed.Download(settings.CurrencyRates, log, "U.S. Federal Reserve", Ui.Currencies()));
                Assert.Equal(1.38M, sage.Rate("CAD", "SP", "USD", sage.Day).Item1);
                Assert.Equal(decimal.Round(1 / 1.38M, 7), sage.Rate("USD", "SP", "CAD", sage.Day).Item1);
            }
        }

        [Fact]
        public void ReserveBankOfAustralia()
        {
            // Only USD and EUR are asked for, although JPY and TWI are served too.
            using (var sage = new Sage())
            using (var feed = new FeedServer(RbaFeed(sage.Day, ("USD", "0.6550"), ("EUR", "0.6000"), ("JPY", "97.50"), ("TWI", "60.4"))))
            {
                var settings = new Settings
                {
                    Provider = Settings.RateProviders.BankOfAustralia,
                    CurrencyRates = new List<CurrencyRate> {Sage.Pair("AUD", "USD"), Sage.Pair("USD", "AUD"), Sage.Pair("EUR", "USD")}
                };
                settings.BankOfAustralia.Url = feed.Url;
                var log = Sage.Log();
                sage.Update(settings, log, settings.BankOfAustralia.Download(settings.CurrencyRates, log, "Reserve Bank of Australia"));
                // The feed gives 0.6550 USD per AUD. AUD per USD is therefore 1/0.655 = 1.5267176,
                // the reverse pair is the feed value itself, and EUR per USD crosses through AUD
                // as 0.6 / 0.655 = 0.9160305.
                Assert.Equal(1.5267176M, sage.Rate("AUD", "SP", "USD", sage.Day).Item1);
                Assert.Equal(0.6550M, sage.Rate("USD", "SP", "AUD", sage.Day).Item1);
                Assert.Equal(0.9160305M, sage.Rate("EUR", "SP", "USD", sage.Day).Item1);
                // CSCRD holds exactly three rows, so the currencies that were not asked for add
                // none.
                Assert.Equal(3, sage.Rows("CSCRD").Count());
            }
        }

        [Fact]
        public void MonetaryAuthorityOfSingapore()
        {
            // jpy_sgd_100 quotes 100 yen, so 0.87 becomes 0.0087 per yen; the empty eur_sgd value
            // is served without being asked for.
            using (var sage = new Sage())
            using (var feed = new FeedServer("{\"success\":true,\"result\":{\"records\":[{\"end_of_day\":\"2026-11-16\",\"usd_sgd\":\"1.3400\",\"jpy_sgd_100\":\"0.8700\",\"eur_sgd\":\"\"}]}}"))
            {
                var settings = new Settings {Provider = Settings.RateProviders.MonetaryAuthorityOfSingapore, CurrencyRates = Pairs("SGD", "USD", "JPY")};
                // Download completes this filter with "=" and the day asked for, which the last
                // assertion reads back unescaped.
                settings.MonetaryAuthorityOfSingapore.Url = feed.Url + "?filters[end_of_day]";
                var log = Sage.Log();
                sage.Update(settings, log, settings.MonetaryAuthorityOfSingapore.Download(settings.CurrencyRates, log, "Monetary Authority of Singapore", sage.Day));
                // The results are SGD per USD 1.34, USD per SGD 0.7462687, and JPY per USD 1.34 /
                // 0.0087 × 1.1 = 169.4252874.
                AssertPairs(sage, "SGD", "USD", "JPY", 1.34M, 0.0087M);
                Assert.EndsWith("=2026-11-16", Uri.UnescapeDataString(feed.Requests[0].Url.Query));
            }
        }

        [Fact]
        public void BankAlMaghrib()
        {
            // moyen is dirhams per uniteDevise units, so JPY's 6.50 for 100 gives 0.065 per yen.
            using (var sage = new Sage())
            using (var feed = new FeedServer("[{\"date\":\"2026-11-16T00:00:00\",\"libDevise\":\"EUR\",\"moyen\":10.80,\"uniteDevise\":1}," +
                                             "{\"date\":\"2026-11-16T00:00:00\",\"libDevise\":\"JPY\",\"moyen\":6.50,\"uniteDevise\":100}]"))
            {
                var settings = new Settings {Provider = Settings.RateProviders.BankAlMaghrib, CurrencyRates = Pairs("MAD", "EUR", "JPY")};
                settings.BankAlMaghrib.Url = feed.Url;
                settings.BankAlMaghrib.APIAccessKey = "KEY";
                var log = Sage.Log();
                sage.Update(settings, log, settings.BankAlMaghrib.Download(settings.CurrencyRates, log, "Bank Al-Maghrib"));
                // The results are MAD per EUR 10.8, EUR per MAD 0.0925926, and JPY per EUR 10.8 /
                // 0.065 × 1.1 = 182.7692308.
                AssertPairs(sage, "MAD", "EUR", "JPY", 10.8M, 0.065M);
                // The access key travels in the Ocp-Apim-Subscription-Key header.
                Assert.Equal("KEY", feed.Requests[0].Headers["Ocp-Apim-Subscription-Key"]);
            }
        }

        /// <summary>
        /// One USDCAD quote with USD as source, shared by the currencylayer and APILayer tests.
        /// </summary>
        private const string Quote = "{\"success\":true,\"timestamp\":1794787200,\"source\":\"USD\",\"quotes\":{\"USDCAD\":1.3812}}";

        /// <summary>
        /// Live asks without a date and Historical adds the day asked for; in both cases the
        /// currencylayer key goes in the query as access_key.
        /// </summary>
        [Theory]
        [InlineData(Settings.RateTypes.Live, "access_key=KEY&source=USD&currencies=CAD")]
        [InlineData(Settings.RateTypes.Historical, "access_key=KEY&date=2026-11-16&source=USD&currencies=CAD")]
        public void CurrencyLayer(Settings.RateTypes rates, string query)
        {
            using (var sage = new Sage())
            using (var feed = new FeedServer(Quote))
            {
                var settings = new Settings {Provider = Settings.RateProviders.CurrencyLayer, CurrencyRates = {Sage.Pair("CAD", "USD", 0.5M)}};
                settings.CurrencyLayer.Url = feed.Url;
                settings.CurrencyLayer.APIAccessKey = "KEY";
                var log = Sage.Log();
                sage.Update(settings, log, new[] {settings.CurrencyLayer.Download(settings.CurrencyRates[0], sage.Day, rates, log)});
                // The quote is stored as CAD per USD, with the pair's spread of 0.5.
                Assert.Equal(Tuple.Create(1.3812M, 0.5M), sage.Rate("CAD", "SP", "USD", sage.Day));
                Assert.Equal("?" + query, feed.Requests[0].Url.Query);
            }
        }

        /// <summary>
        /// APILayer's query carries no key, because the key goes in the apikey header instead.
        /// </summary>
        [Theory]
        [InlineData(Settings.RateTypes.Live, "source=USD&currencies=CAD")]
        [InlineData(Settings.RateTypes.Historical, "date=2026-11-16&source=USD&currencies=CAD")]
        public void APILayer(Settings.RateTypes rates, string query)
        {
            // The day asked for is a local midnight east of UTC.
            var zone = Environment.GetEnvironmentVariable("TZ");
            // ClearCachedData drops the cached local zone so the TZ change can take effect; the
            // finally restores the old TZ and clears the cache again for later tests.
            Environment.SetEnvironmentVariable("TZ", "Asia/Tokyo");
            TimeZoneInfo.ClearCachedData();
            try
            {
                using (var sage = new Sage())
                using (var feed = new FeedServer(Quote))
                {
                    // The pair has adjustment 10 and no spread, so 1.3812 × 1.1 = 1.51932 is
                    // stored.
                    var settings = new Settings {Provider = Settings.RateProviders.APILayer, CurrencyRates = {Sage.Pair("CAD", "USD", 0, 10)}};
                    settings.APILayer.Url = feed.Url;
                    settings.APILayer.APIAccessKey = "KEY";
                    var log = Sage.Log();
                    sage.Update(settings, log, new[] {settings.APILayer.Download(settings.CurrencyRates[0], sage.Day, rates, log)});
                    Assert.Equal(decimal.Round(1.3812M * 1.1M, 7), sage.Rate("CAD", "SP", "USD", sage.Day).Item1);
                    // Midnight at UTC+9 is 15:00 UTC on the previous day, so a date in the query
                    // equal to sage.Day shows that Download sends the local day, not the UTC one.
                    Assert.Equal("?" + query, feed.Requests[0].Url.Query);
                    Assert.Equal("KEY", feed.Requests[0].Headers["apikey"]);
                }
            }
            finally
            {
                Environment.SetEnvironmentVariable("TZ", zone);
                TimeZoneInfo.ClearCachedData();
            }
        }

        [Fact]
        public void AnAnswerMarkedUnsuccessfulGivesNoTable()
        {
            using (var feed = new FeedServer("{\"success\":false,\"error\":{\"code\":101}}"))
            {
                var settings = new CurrencyLayerSettings {Url = feed.Url};
                var log = Sage.Log();
                // An answer with success false gives null and an error in the log.
                Assert.Null(settings.Download(Sage.Pair("CAD", "USD"), DateTime.Today, Settings.RateTypes.Live, log));
                Assert.True(log.Errors);
                // One request only: an unsuccessful answer is not retried.
                Assert.Single(feed.Requests);
            }
        }

        [Fact]
        public void AFailingServerRunsOutOfRetries()
        {
            // Every request gets status 500.
            using (var feed = new FeedServer("down", 500))
            {
                var settings = new BankOfCanadaSettings {Url = feed.Url};
                var log = Sage.Log();
                Assert.Null(settings.Download(new List<CurrencyRate> {Sage.Pair("CAD", "USD")}, log, "Bank of Canada"));
                // With the zero delays from Sage.Log, retrying ends with MaximumDelayTimeReached
                // set and a pointer to the log file in the text.
                Assert.True(log.MaximumDelayTimeReached);
                Assert.Contains("See log file", log.Text);
            }
        }

        [Fact]
        public void APairThatCantBeFoundOrCrossedGivesNoTable()
        {
            // The feed quotes only USD against CAD.
            using (var feed = new FeedServer(RssCb("CAD", DateTime.Today, ("USD", "1.35"))))
            {
                var settings = new BankOfCanadaSettings {Url = feed.Url};
                var log = Sage.Log();
                // CAD-GBP has no GBP item, and EUR-USD is a cross through CAD but the feed has no
                // EUR. Both pairs fail, Download returns null, and each pair gets its own message.
                var tables = settings.Download(new List<CurrencyRate> {Sage.Pair("CAD", "GBP"), Sage.Pair("EUR", "USD")}, log, "Bank of Canada");
                Assert.Null(tables);
                Assert.Contains("There is no rate from GBP to CAD.", log.Text);
                Assert.Contains("There is no cross rate from USD to EUR.", log.Text);
            }
        }
    }
}
