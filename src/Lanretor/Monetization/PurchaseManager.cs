/*
 * Init registers one product per definition, with its id in each listed store, and starts Unity
 * IAP; OnInitialized or OnInitializeFailed clears the _isInitializing guard. Purchase raises
 * PurchaseFailed when the store is not ready or the product cannot be bought, and otherwise starts
 * the store purchase. ProcessPurchase passes the product to the Validator when one is set, reports
 * OK straight away when none is, and returns Complete to the store in both cases.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using Lanretor.Util;

namespace Lanretor.Monetization
{
	/// <summary>
	/// The store client. It registers the products of the product definition list with the store
	/// and buys them; a bought product's receipt goes to the Validator when one is set, and the
	/// verdict comes out through PurchaseCompleted.
	/// </summary>
	[AddComponentMenu("Lanretor/Managers/Purchase Manager")]
	public class PurchaseManager : SingletonBehaviour<PurchaseManager>, IStoreListener
	{
		public ProductDefinitionList productDefinitionList;
		public bool initOnStart = true;

		private IStoreController _storeController;
		/// <summary>
		/// Set while Init waits on the store, so a second call cannot start another Initialize.
		/// </summary>
		private bool _isInitializing;

		public event Action<PurchaseManager, Product, ValidationResult> PurchaseCompleted;
		public event Action<PurchaseManager, Product, PurchaseFailureReason> PurchaseFailed;

		public IPurchaseValidator Validator { get; set; }

		public bool IsInitialized {
			get { return _storeController != null; }
		}

		/// <summary>
		/// Empty until the store has answered the initialization.
		/// </summary>
		public Product[] Products {
			get {
				if (_storeController == null)
					return new Product[0];
				return _storeController.products.all;
			}
		}

		void Start()
		{
			if (initOnStart)
				Init();
		}

		public void Init()
		{
			if (IsInitialized || _isInitializing)
				return;

			var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
			foreach (UnityProductDefinition definition in productDefinitionList.GetProductDefinitionList())
			{
				var ids = new IDs();
				foreach (StoreProductDefinition storeId in definition.storeIds)
				{
					// The store type's Name() is the key under which IDs keeps this store's id for
					// the product.
					ids.Add(storeId.id, storeId.type.Name());
				}
				builder.AddProduct(definition.id, definition.type, ids);
			}

			_isInitializing = true;
			UnityPurchasing.Initialize(this, builder);
		}

		public void Purchase(string productId)
		{
			if (!IsInitialized)
			{
				Print("Store is not initialized; cannot buy " + productId);
				// No product exists yet, so PurchaseFailed handlers get null here.
				DidFail(null, PurchaseFailureReason.PurchasingUnavailable);
				return;
			}

			Product product = _storeController.products.WithID(productId);
			// WithID gives null for an id that Init did not register.
			if (product == null || !product.availableToPurchase)
			{
				Print("Product is not available: " + productId);
				DidFail(product, PurchaseFailureReason.ProductUnavailable);
				return;
			}

			Print("Buying " + productId);
			_storeController.InitiatePurchase(product);
		}

		private void DidComplete(Product product, ValidationResult result)
		{
			Print("Purchase of " + product.definition.id + " validated: " + result);
			if (PurchaseCompleted != null)
				PurchaseCompleted(this, product, result);
		}

		private void DidFail(Product product, PurchaseFailureReason reason)
		{
			if (PurchaseFailed != null)
				PurchaseFailed(this, product, reason);
		}

		public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
		{
			Print("Store initialized");
			_isInitializing = false;
			_storeController = controller;
		}

		public void OnInitializeFailed(InitializationFailureReason error)
		{
			Print("Store failed to initialize: " + error);
			// Only the guard is cleared, so a later Init call can try again.
			_isInitializing = false;
		}

		/// <summary>
		/// The store's part ends here; the goods are granted only by whoever handles
		/// PurchaseCompleted with an OK verdict.
		/// </summary>
		public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
		{
			Product product = args.purchasedProduct;
			if (Validator != null)
			{
				// The lambda keeps product, so a verdict that arrives after this method has
				// returned is still reported for the right product.
				Validator.ValidatePurchase(product, result => DidComplete(product, result));
			}
			else
			{
				DidComplete(product, ValidationResult.OK);
			}
			// Complete closes the store transaction now, whatever the validation later decides.
			return PurchaseProcessingResult.Complete;
		}

		public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
		{
			// product may be null here and is then logged as "?".
			Print("Purchase of " + (product != null ? product.definition.id : "?") + " failed: " + failureReason);
			DidFail(product, failureReason);
		}
	}
}
