/*
 * Holds the product catalog and a lookup of products by id. Init fetches the manifest entry for
 * 'product-catalog' and deserializes it through GameDataFetcher. OnPostDeserialize then stores the
 * list, builds the id map and resolves the promise. The indexer and enumeration read the id map,
 * so a load must finish first. Only catalog is a ZeroFormatter member (index 0), and the store
 * methods write it out in that format.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using RalveZa.BattleCore;
using UnityTest;
using RalveZa.Utils;
using ZeroFormatter;
using strange.extensions.promise.impl;

namespace RalveZa
{
    [ZeroFormattable]
    public class ProductCatalogDataProvider : IProductCatalogDataProvider, IEnumerable<ProductVO>, System.Collections.IEnumerable
    {
        [Inject]
        [IgnoreFormat]
        public IManifestFileDataProvider manifestFileData { get; set; }

        [Index(0)]
        public virtual List<ProductVO> catalog { get; set; }
        Dictionary<string, ProductVO> productData { get; set; }

        string rawData;
        string dataZero;
        
		/// <summary>
		/// A callback form of Init; completeCallback runs once the catalog promise resolves.
		/// </summary>
		public void Init(Action completeCallback)
        {
            Init().Then(dt => {
                completeCallback();
            });
        }
        
        public virtual Promise<List<ProductVO>> Init()
        {
            var catalogPromise = new Promise<List<ProductVO>>();
            this.manifestFileData.GetFileManifestData(GetDataId()).Then(fileVO =>
            {
                ParseData(fileVO, catalogPromise);
            });
            return catalogPromise;
		}

        public Promise<List<ProductVO>> ParseData(ManifestFileVO manifestFileVO, Promise<List<ProductVO>> catalogPromise)
        {
            GameDataFetcher.DeserializeData<List<ProductVO>>(manifestFileVO).Then((parsed) => {
                OnPostDeserialize(catalogPromise, parsed);
            });
            return catalogPromise;
        }
        
        /// <summary>
        /// ToDictionary throws ArgumentException if two products share an id, and it does so before
        /// the promise is resolved.
        /// </summary>
        public virtual void OnPostDeserialize(Promise<List<ProductVO>> catalogPromise, List<ProductVO> deserializedData)
        {
            this.catalog = deserializedData;
            this.productData = this.catalog.ToDictionary(i => i.id, i => i);
            catalogPromise.Dispatch(deserializedData);
        }
        
        /// <summary>
        /// Deserializes raw text chosen by extension, keeping the input in rawData or dataZero for
        /// the timing runs in Tests. For any other extension nothing is deserialized, and the id
        /// map is rebuilt from the current catalog.
        /// </summary>
        public Promise<List<ProductVO>> ParseData(string data, string extension)
        {
            var p = new Promise<List<ProductVO>>();
            if(extension == ".json")
            {
                rawData = data;
                GameDataFetcher.DeserializeData<List<ProductVO>>(data, extension).Then((parsed) => {
                    this.catalog = parsed;
                });
            }
            else if(extension == ".zero")
            {
                dataZero = data;
                GameDataFetcher.DeserializeData<List<ProductVO>>(data, extension).Then((parsed) => {
                    this.catalog = parsed;
                });
            }
            
            // Rebuilt from whatever catalog holds once the calls above have returned.
            this.productData = this.catalog.ToDictionary(i => i.id, i => i);

            p.Dispatch(catalog);
            return p;
        }
        
        public void StoreZeroData(ManifestFileVO manifestFileVO)
        {
            var data = ZeroFormatterSerializer.Serialize(this.catalog);
            GameDataFetcher.StoreLocalDataBytes(manifestFileVO, data, ".zero");
        }

        public void StoreStreamingZeroData(ManifestFileVO manifestFileVO)
        {
            var data = ZeroFormatterSerializer.Serialize(this.catalog);
            GameDataFetcher.StoreStreamingDataBytes(manifestFileVO, data, ".zero");
        }

        /// <summary>
        /// Throws KeyNotFoundException for an unknown id.
        /// </summary>
        public ProductVO this[string templateId]
        {
            get
            {
                return this.productData[templateId];
            }
        }
        /// <summary>
        /// Returns false before any load, while the map is still null.
        /// </summary>
        public bool ContainsKey(string templateId)
        {
            if(productData == null)
            {
                return false;
            }

            return this.productData.ContainsKey(templateId);
        }
        
        /// <summary>
        /// Enumerates the map's values, one per distinct id.
        /// </summary>
        public IEnumerator<ProductVO> GetEnumerator()
        {
            return this.productData.Values.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public static string GetDataId()
        {
            return "product-catalog";
        }

        /// <summary>
        /// Times JSON parsing, zero parsing and map building, 100 runs each, using the inputs kept
        /// by ParseData.
        /// </summary>
        private void Tests()
        {
            var testing = TestFrameworkImpl.GetInstance();
            testing.ExecuteTest(() => ParseProductCatalogAsJSon(), "ParseProductCatalogAsJSon", 100);
            CatalogTestRequest test1 = new CatalogTestRequest(dataZero, ParseProductCatalogAsZero, 100, "ParseProductCatalogAsZero");
            testing.ExecuteTest(test1);
            testing.ExecuteTest(() => GetProductData(catalog), "GetProductData", 100);
        }
        
        private List<ProductVO> ParseProductCatalogAsJSon()
		{
			return JsonConvert.DeserializeObject<CatalogVO<ProductVO>>(rawData);
		}
        
        /// <summary>
        /// Expects the zero data as Base64 text, which is decoded to bytes before deserializing.
        /// </summary>
        private List<ProductVO> ParseProductCatalogAsZero(string dataStr)
        {
            var bytes = Convert.FromBase64String(dataStr);
            return ZeroFormatterSerializer.Deserialize<List<ProductVO>>(bytes);
        }
        
        private Dictionary<string, ProductVO> GetProductData(List<ProductVO> catalog)
        {
            productData = catalog.ToDictionary(i => i.id, i => i);
            return productData;
        }
    }

    /// <summary>
    /// Pairs a string input with a parse function that produces the product list, a run count and a
    /// name for the test framework.
    /// </summary>
    public class CatalogTestRequest : UnityTest.TestRequest<string, CatalogTestResult, List<ProductVO>>
    {
        public CatalogTestRequest(string testInput, Func<string, List<ProductVO>> executeAction, int numberOfRuns = 0, string actionName = "") : base(testInput, executeAction, numberOfRuns, actionName)
        {
        }
    }
}
