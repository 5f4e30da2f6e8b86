using strange.extensions.promise.impl;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace RalveZa
{
    /// <summary>
    /// Product catalog keyed by templateId; Init loads it only if not already loaded, so repeat
    /// calls are cheap.
    /// </summary>
    public interface IProductCatalogDataProvider : IEnumerable<ProductVO>
    {
		/// <summary>
		/// Loads the database if it has not been loaded.
		/// </summary>
		/// <returns>The load.</returns>
		Promise<List<ProductVO>> Init();

        /// <summary>
        /// Loads the database if it has not been loaded.
        /// </summary>
		void Init(Action completeCallback);

        /// <summary>
        /// Allows for indexing the product catalog through [templateId].
        /// </summary>
		/// <param name="templateId">The product templateId to retrieve.</param>
		ProductVO this[string templateId] { get; }

        /// <summary>
        /// Determines whether this instance contains the specified Key (templateId).
        /// </summary>
        /// <returns><c>true</c> if this instance is key; otherwise, <c>false</c>.</returns>
		/// <param name="templateId">Key.</param>
        bool ContainsKey(string templateId);
    }
}
