// Stand-in for Unity IAP (billing): the store knows the configured products, has no prices, and
// answers every purchase unpaid (the player cancels) unless a test's own call to
// StandInStore.PayNextPurchase makes the next one pay; a paid purchase carries a signed Google Play
// receipt. Answers come on the next frame; with GAME_OFFLINE=1 the store cannot be reached.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;
using StandIns;

namespace UnityEngine.Purchasing
{
	public enum ProductType { Consumable, NonConsumable, Subscription }
	public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown }
	public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }
	public enum PurchaseProcessingResult { Complete, Pending }

	public interface IStoreListener
	{
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product i, PurchaseFailureReason p);
	}

	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase(Product product);
		void InitiatePurchase(string productId);
	}

	public interface IStoreExtension {}

	public interface IAppleExtensions : IStoreExtension
	{
		void RestoreTransactions(Action<bool> callback);
	}

	public interface IExtensionProvider
	{
		T GetExtension<T>() where T : IStoreExtension;
	}

	public interface IPurchasingModule {}

	public class StandardPurchasingModule : IPurchasingModule
	{
		static readonly StandardPurchasingModule instance = new StandardPurchasingModule();
		public static StandardPurchasingModule Instance() { return instance; }
	}

	public static class AppleAppStore { public const string Name = "AppleAppStore"; }
	public static class GooglePlay { public const string Name = "GooglePlay"; }

	/// <summary>Store-specific ids of a product, by store name.</summary>
	public class IDs : IEnumerable<KeyValuePair<string, string>>
	{
		readonly Dictionary<string, string> byStore = new Dictionary<string, string>();

		public void Add(string id, params string[] stores) {
			foreach (string store in stores) byStore[store] = id;
		}

		internal string For(string store, string fallback) {
			return byStore.TryGetValue(store, out string id) ? id : fallback;
		}

		public IEnumerator<KeyValuePair<string, string>> GetEnumerator() { return byStore.GetEnumerator(); }
		IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
	}

	public class ProductDefinition
	{
		internal ProductDefinition(string id, string storeSpecificId, ProductType type) {
			this.id = id;
			this.storeSpecificId = storeSpecificId;
			this.type = type;
		}

		public string id { get; }
		public string storeSpecificId { get; }
		public ProductType type { get; }
	}

	/// <summary>The stand-in store has no prices: they are empty and zero.</summary>
	public class ProductMetadata
	{
		public string localizedPriceString { get; internal set; } = "";
		public decimal localizedPrice { get; internal set; }
		public string isoCurrencyCode { get; internal set; } = "";
	}

	public class Product
	{
		internal Product(ProductDefinition definition) { this.definition = definition; }

		public ProductDefinition definition { get; }
		public ProductMetadata metadata { get; } = new ProductMetadata();
		public bool availableToPurchase { get; internal set; }
		public string receipt { get; internal set; }
		public string transactionID { get; internal set; }
	}

	public class ProductCollection
	{
		internal ProductCollection(Product[] products) { all = products; }

		public Product[] all { get; }
		public Product WithID(string id) { return all.FirstOrDefault(p => p.definition.id == id); }
	}

	public class PurchaseEventArgs
	{
		internal PurchaseEventArgs(Product purchasedProduct) { this.purchasedProduct = purchasedProduct; }
		public Product purchasedProduct { get; }
	}

	public class ConfigurationBuilder
	{
		internal readonly List<ProductDefinition> definitions = new List<ProductDefinition>();

		/// <summary>
		/// The modules are ignored and each call gives a new, empty builder, whereas Unity IAP sets
		/// up its stores from the modules it is given.
		/// </summary>
		public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) { return new ConfigurationBuilder(); }

		public ConfigurationBuilder AddProduct(string id, ProductType type) { return AddProduct(id, type, null); }
		public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs) {
			definitions.RemoveAll(d => d.id == id);
			// The store-specific id is the Google Play one from the IDs, else the product id, on
			// every platform, whereas Unity IAP picks the id of the store in use.
			definitions.Add(new ProductDefinition(id, storeIDs == null ? id : storeIDs.For(GooglePlay.Name, id), type));
			return this;
		}
	}

	public static class UnityPurchasing
	{
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder) {
			Console.WriteLine("Store: Initialize " + builder.definitions.Count + " products");
			if (Settings.Offline) {
				NextFrame.Call(() => listener.OnInitializeFailed(InitializationFailureReason.PurchasingUnavailable));
				return;
			}
			// Every configured product is offered for sale, since no store is asked, whereas Unity
			// IAP marks as available only the products the store knows.
			var controller = new StandInStore(listener, builder.definitions.Select(d => new Product(d) { availableToPurchase = true }).ToArray());
			NextFrame.Call(() => listener.OnInitialized(controller, controller));
		}
	}

	public static class MiniJsonExtensions
	{
		public static Dictionary<string, object> HashtableFromJson(this string json) {
			return MiniJSON.Json.Deserialize(json) as Dictionary<string, object>;
		}
	}

	/// <summary>The store the billing stand-in talks to. It answers unpaid unless a test pays.</summary>
	public sealed class StandInStore : IStoreController, IExtensionProvider, IAppleExtensions
	{
		/// <summary>
		/// Receipts are signed with HMAC-SHA256 under a key made anew each run, so only IsGenuine
		/// in the same process can check them, whereas Google Play receipts carry an RSA signature
		/// checked with the app's public key.
		/// </summary>
		static readonly byte[] signingKey = RandomNumberGenerator.GetBytes(32);
		static int paidPurchases;

		readonly IStoreListener listener;
		bool purchasing;

		internal StandInStore(IStoreListener listener, Product[] products) {
			this.listener = listener;
			this.products = new ProductCollection(products);
		}

		/// <summary>For tests only: the next purchase is paid instead of cancelled.</summary>
		public static void PayNextPurchase() { paidPurchases++; }

		/// <summary>True when the signature is the store's own over this purchase data.</summary>
		internal static bool IsGenuine(string purchaseJson, string signature) {
			return purchaseJson != null && signature != null && signature == Sign(purchaseJson);
		}

		static string Sign(string data) {
			using (var hmac = new HMACSHA256(signingKey)) return Convert.ToBase64String(hmac.ComputeHash(Encoding.UTF8.GetBytes(data)));
		}

		public ProductCollection products { get; }

		public void InitiatePurchase(string productId) { InitiatePurchase(products.WithID(productId)); }

		public void InitiatePurchase(Product product) {
			if (product == null || !product.availableToPurchase) {
				Console.WriteLine("Store: product unavailable");
				NextFrame.Call(() => listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable));
				return;
			}
			if (purchasing) {
				NextFrame.Call(() => listener.OnPurchaseFailed(product, PurchaseFailureReason.ExistingPurchasePending));
				return;
			}
			purchasing = true;
			bool paid = paidPurchases > 0;
			if (paid) paidPurchases--;
			Console.WriteLine("Store: purchase " + product.definition.id + (paid ? " paid" : " cancelled by the player"));
			NextFrame.Call(() => {
				purchasing = false;
				if (!paid) {
					listener.OnPurchaseFailed(product, PurchaseFailureReason.UserCancelled);
					return;
				}
				GiveReceipt(product);
				// The listener's answer is dropped, so a Pending purchase is never delivered
				// again, whereas Unity IAP redelivers a pending purchase until the game confirms
				// it.
				listener.ProcessPurchase(new PurchaseEventArgs(product));
			});
		}

		void GiveReceipt(Product product) {
			string orderId = "GPA." + Guid.NewGuid().ToString("N");
			string purchaseJson = JsonConvert.SerializeObject(new Dictionary<string, object> {
				{ "orderId", orderId },
				{ "packageName", "standin.store" },
				{ "productId", product.definition.storeSpecificId },
				{ "purchaseTime", DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() },
				{ "purchaseState", 0 },
				{ "purchaseToken", Guid.NewGuid().ToString("N") },
			});
			string payload = JsonConvert.SerializeObject(new Dictionary<string, object> { { "json", purchaseJson }, { "signature", Sign(purchaseJson) } });
			product.transactionID = orderId;
			product.receipt = JsonConvert.SerializeObject(new Dictionary<string, object> {
				{ "Store", GooglePlay.Name }, { "TransactionID", orderId }, { "Payload", payload },
			});
		}

		public T GetExtension<T>() where T : IStoreExtension { return this is T extension ? extension : default(T); }

		/// <summary>The store keeps no earlier purchases, so there is nothing to restore.</summary>
		public void RestoreTransactions(Action<bool> callback) {
			NextFrame.Call(() => callback(true));
		}
	}
}
