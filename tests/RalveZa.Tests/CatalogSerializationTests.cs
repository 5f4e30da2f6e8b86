/*
 * Checks that ZeroFormatter carries the achievement and product catalogs through Serialize and
 * Deserialize field by field, and that an edited deserialized copy is written out with its edits.
 * It also checks that TestFrameworkImpl runs a timed catalog parse and leaves the result on its
 * request.
 */
using System.Collections.Generic;
using ZeroFormatter;
using Xunit;

namespace RalveZa.Tests
{
    public class CatalogSerializationTests
    {
        public CatalogSerializationTests()
        {
            // xUnit builds a new instance per test, so the formatters are registered before every
            // test serializes anything.
            ZeroFormatterInitializer.Register();
        }

        [Fact]
        public void AchievementCatalogRoundTripsAndAnEditedCopyIsRewritten()
        {
            var catalog = new AchievementVOList
            {
                achievements = new List<AchievementVO>
                {
                    new AchievementVO
                    {
                        // One record covers string, int, long, double, list, nested object and
                        // dictionary fields.
                        id = "win_10", name = "Ten wins", tier = 2, date_end = 1700000000000L, duration = 1.5,
                        tag_ids = new List<string> { "pvp" },
                        prerequisite_events = new List<AchievementPrerequisiteEventVO> { new AchievementPrerequisiteEventVO { event_id = "win", total = 10 } },
                        prerequisite_product_requirements = new List<AchievementPrerequisiteProductVO> { new AchievementPrerequisiteProductVO { catalog_product_id = "key", quantity = 1, consume_on_claim = true } },
                        metadata = new Dictionary<string, string> { { "generic_reward", "1" } },
                    },
                },
            };

            AchievementVOList read = ZeroFormatterSerializer.Deserialize<AchievementVOList>(ZeroFormatterSerializer.Serialize(catalog));
            AchievementVO achievement = read.achievements[0];
            Assert.Equal("win_10", achievement.id);
            Assert.Equal(2, achievement.tier);
            Assert.Equal(1700000000000L, achievement.date_end);
            Assert.Equal(1.5, achievement.duration);
            // link_url is never set, so it must read back null.
            Assert.Null(achievement.link_url);
            Assert.Equal("pvp", achievement.tag_ids[0]);
            Assert.Equal(10, achievement.prerequisite_events[0].total);
            Assert.True(achievement.prerequisite_product_requirements[0].consume_on_claim);
            Assert.Equal("1", achievement.metadata["generic_reward"]);

            // The read copy is a view over the bytes: once edited it is written anew, not copied.
            achievement.tier = 3;
            achievement.name = "Ten wins!";
            // The read copy itself is serialized after the edits; the nested event id, left
            // untouched, must survive too.
            AchievementVO rewritten = ZeroFormatterSerializer.Deserialize<AchievementVOList>(ZeroFormatterSerializer.Serialize(read)).achievements[0];
            Assert.Equal(3, rewritten.tier);
            Assert.Equal("Ten wins!", rewritten.name);
            Assert.Equal("win", rewritten.prerequisite_events[0].event_id);
        }

        [Fact]
        public void ProductCatalogRoundTrips()
        {
            var catalog = new ProductVOList
            {
                productList = new List<ProductVO>
                {
                    new ProductVO { id = "hard_currency_1", name = "Gems", deleted = false, pack_quantity = 50, date_updated = 42L, related_product_ids = new List<string> { "soft_currency_1" } },
                    new ProductVO { id = "old", deleted = true },
                },
            };

            // The second product sets only id and deleted, so its name reads back null; both
            // entries keep their order.
            List<ProductVO> products = ZeroFormatterSerializer.Deserialize<ProductVOList>(ZeroFormatterSerializer.Serialize(catalog)).productList;
            Assert.Equal(2, products.Count);
            Assert.Equal("Gems", products[0].name);
            Assert.Equal(50, products[0].pack_quantity);
            Assert.Equal(42L, products[0].date_updated);
            Assert.Equal("soft_currency_1", products[0].related_product_ids[0]);
            Assert.True(products[1].deleted);
            Assert.Null(products[1].name);
        }

        [Fact]
        public void TheTimedCatalogParseKeepsItsResultOnTheRequest()
        {
            var catalog = new List<ProductVO> { new ProductVO { id = "hard_currency_1", name = "Gems" } };
            // The catalog travels as Base64 text; the delegate decodes it and deserializes a
            // List<ProductVO>, run 3 times under the name given last.
            var request = new CatalogTestRequest(System.Convert.ToBase64String(ZeroFormatterSerializer.Serialize(catalog)),
                data => ZeroFormatterSerializer.Deserialize<List<ProductVO>>(System.Convert.FromBase64String(data)), 3, "ParseProductCatalogAsZero");

            // ExecuteTest leaves its result on request.testResult, which must be a
            // CatalogTestResult counting all 3 runs.
            TestFrameworkImpl.GetInstance().ExecuteTest(request);

            CatalogTestResult result = Assert.IsType<CatalogTestResult>(request.testResult);
            Assert.Equal(3, result.numberOfRunsCompleted);
            Assert.Equal("Gems", result.testResultValue[0].name);
        }
    }
}
