/*
 * Connects purchasing code to in-app purchase functions in the native library "game". Purchase,
 * restore and refresh pass a ServiceResponseHandle pointer with OnResponseCallback and return a
 * ServiceResponse for that callback to fulfill. Data queries pin a tuple holding an empty list and
 * call the native function. They expect the callback to fill the tuple before that function
 * returns, then free the handle and read the result. Counts and flags come straight from native
 * int returns.
 */
using Dalrovik.Platform.Core;
using Dalrovik.Platform.Extensions;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using AOT;
using Newtonsoft.Json;

namespace Dalrovik.Platform.IAP
{
	/// <summary>
	/// Interface for initiating and interacting with in-app purchases.
	/// </summary>
	public sealed class IAPService : IIAPService
	{
		/// <summary>
		/// Status-only callback shape; the int is cast to IAPResponseCode without a range check.
		/// </summary>
		private delegate void OnResponseDelegate(IntPtr handle, int responseCode);

		[DllImport("game")]
		private static extern void BFIAPPurchaseProduct(OnResponseDelegate callabck, IntPtr handle, string productName);

		/// <summary>
		/// Delivers purchased products as a JSON byte buffer of the given length. All four consume
		/// functions share this shape and OnPurchasedProductsCallback.
		/// </summary>
		private delegate void OnPurchasedProductsDelegate(IntPtr handle, int jsonBytesLength, IntPtr jsonBytes);

		[DllImport("game")]
		private static extern void BFIAPConsumeOutstandingPurchases(OnPurchasedProductsDelegate callback, IntPtr handle);

		[DllImport("game")]
		private static extern void BFIAPConsumeOutstandingVerificationFailedPurchases(OnPurchasedProductsDelegate callback, IntPtr handle);

		[DllImport("game")]
		private static extern void BFIAPConsumePurchases(OnPurchasedProductsDelegate callback, IntPtr handle, string productName);

		[DllImport("game")]
		private static extern void BFIAPConsumeVerificaionFailedPurchases(OnPurchasedProductsDelegate callback, IntPtr handle, string productName);

		/// <summary>
		/// Delivers namesLength native string pointers in a contiguous array instead of JSON.
		/// </summary>
		private delegate void GetProductNamesDelegate(IntPtr handle, int namesLength, IntPtr names);

		[DllImport("game")]
		private static extern int BFIAPGetProductNames(GetProductNamesDelegate callback, IntPtr handle);

		/// <summary>
		/// GetProduct and GetProducts both use this shape, so even a single product arrives as a
		/// JSON array.
		/// </summary>
		private delegate void GetProductsDelegate(IntPtr handle, int jsonBytesLength, IntPtr jsonBytes);

		[DllImport("game")]
		private static extern int BFIAPGetProduct(GetProductsDelegate callback, IntPtr handle, string productName);

		[DllImport("game")]
		private static extern int BFIAPGetProducts(GetProductsDelegate callback, IntPtr handle);

		/// <summary>
		/// Answers synchronously with an int count for the named product.
		/// </summary>
		[DllImport("game")]
		private static extern int BFIAPNumberPurchasedForProduct(string productName);

		[DllImport("game")]
		private static extern int BFIAPTotalNumberOfProductPurchased();

		[DllImport("game")]
		private static extern int BFIAPCanPurchase();

		[DllImport("game")]
		private static extern int BFIAPHasProductInformation();

		[DllImport("game")]
		private static extern void BFIAPClearPurchaseHistory();

		[DllImport("game")]
		private static extern void BFIAPRestorePurchases(OnResponseDelegate callback, IntPtr handle);

		[DllImport("game")]
		private static extern void BFIAPRefreshProducts(OnResponseDelegate callback, IntPtr handle);
        


        public IAPService()
        {
        }

		/// <summary>
		/// Static and marked MonoPInvokeCallback so native code can call it in ahead-of-time
		/// builds. An unresolved handle drops the status and this call fulfills nothing.
		/// </summary>
		[MonoPInvokeCallback(typeof(OnResponseDelegate))]
		private static void OnResponseCallback(IntPtr handle, int responseCode)
		{
			var serviceResponseHandle = ServiceResponseHandle<IAPResponseCode>.ServiceResponseHandleFromIntPtr(handle);

			if (null != serviceResponseHandle)
			{
				serviceResponseHandle.Fulfill((IAPResponseCode)responseCode);
			}
		}

		[MonoPInvokeCallback(typeof(OnPurchasedProductsDelegate))]
		private static void OnPurchasedProductsCallback(IntPtr handle, int jsonBytesLength, IntPtr jsonBytes)
		{
			GCHandle gchandle;
			// The extension's bool result gates the cast. When it is false, the tuple is left
			// untouched and the caller gets its empty list.
			if (handle.GetGCHandle(out gchandle))
			{
				var tuple = (Core.Tuple<List<PurchasedProduct>>)gchandle.Target;

				// With an empty payload the empty list stays, so these methods return an empty
				// list rather than null.
				if (jsonBytesLength > 0)
				{
					string jsonString = jsonBytes.IntPtrByteArrayToString(jsonBytesLength);
					// Replaces the list as a whole rather than appending to it.
					tuple.Item1 = JsonConvert.DeserializeObject<List<PurchasedProduct>>(jsonString);
				}
			}
		}

		[MonoPInvokeCallback(typeof(GetProductNamesDelegate))]
		private static void GetProductNamesCallback(IntPtr handle, int namesLength, IntPtr names)
		{
			GCHandle gchandle;
			if (handle.GetGCHandle(out gchandle))
			{
				var tuple = (Core.Tuple<List<string>>)gchandle.Target;

                // namesLength counts pointers, not bytes; for example, 3 means three IntPtr slots
                // are copied and three names are read.
                if (namesLength > 0)
                {
                    var namesIntPtrArr = new IntPtr[namesLength];
                    // Copies the pointer values into a managed array so each one can be read as
                    // its own string.
                    Marshal.Copy(names, namesIntPtrArr, 0, namesLength);

                    // convert all the IntPtrs to strings
                    foreach (var namePtr in namesIntPtrArr)
                    {
                        // Each pointer is read as a null-terminated ANSI string, and the names are
                        // appended in array order to the list that started empty.
                        var productName = Marshal.PtrToStringAnsi(namePtr);
                        tuple.Item1.Add(productName);
                    }
                }
			}
		}

		[MonoPInvokeCallback(typeof(GetProductsDelegate))]
		private static void GetProductsCallback(IntPtr handle, int jsonBytesLength, IntPtr jsonBytes)
		{
			GCHandle gchandle;
			if (handle.GetGCHandle(out gchandle))
			{
				var tuple = (Core.Tuple<List<Product>>)gchandle.Target;

				if (jsonBytesLength > 0)
				{
					string jsonString = jsonBytes.IntPtrByteArrayToString(jsonBytesLength);
					tuple.Item1 = JsonConvert.DeserializeObject<List<Product>>(jsonString);
				}
			}
		}

		/// <summary>
		/// Returns at once. The outcome arrives when native code calls OnResponseCallback with the
		/// handle pointer.
		/// </summary>
		public ServiceResponse<IAPResponseCode> PurchaseProduct(string productName)
		{
			var serviceResponseHandle = new ServiceResponseHandle<IAPResponseCode>();

			BFIAPPurchaseProduct(OnResponseCallback, serviceResponseHandle.GCHandleAsIntPtr, productName);

			return serviceResponseHandle.ServiceResponse;
		}

		/// <summary>
		/// The native call must run the callback before returning, because the handle is freed
		/// right after and the list is read at once. Otherwise the empty list comes back.
		/// </summary>
		public List<PurchasedProduct> ConsumeOutstandingPurchases()
		{
			var tuple = Core.Tuple.Create(new List<PurchasedProduct>());
			GCHandle tupleHandle = GCHandle.Alloc(tuple);

			BFIAPConsumeOutstandingPurchases(OnPurchasedProductsCallback, (IntPtr)tupleHandle);

			tupleHandle.Free();

			return tuple.Item1;
		}

		public List<PurchasedProduct> ConsumeOutstandingVerificationFailedPurchases()
		{
			var tuple = Core.Tuple.Create(new List<PurchasedProduct>());
			GCHandle tupleHandle = GCHandle.Alloc(tuple);

			BFIAPConsumeOutstandingVerificationFailedPurchases(OnPurchasedProductsCallback, (IntPtr)tupleHandle);

			tupleHandle.Free();

			return tuple.Item1;
		}

		public List<PurchasedProduct> ConsumePurchases(string productName)
		{
			var tuple = Core.Tuple.Create(new List<PurchasedProduct>());
			GCHandle tupleHandle = GCHandle.Alloc(tuple);

			BFIAPConsumePurchases(OnPurchasedProductsCallback, (IntPtr)tupleHandle, productName);

			tupleHandle.Free();

			return tuple.Item1;
		}

		public List<PurchasedProduct> ConsumeVerificationFailedPurchases(string productName)
		{
			var tuple = Core.Tuple.Create(new List<PurchasedProduct>());
			GCHandle tupleHandle = GCHandle.Alloc(tuple);

			BFIAPConsumeVerificaionFailedPurchases(OnPurchasedProductsCallback, (IntPtr)tupleHandle, productName);

			tupleHandle.Free();

			return tuple.Item1;
		}

		public List<string> GetProductNames()
		{
			var tuple = Core.Tuple.Create(new List<string>());
			GCHandle tupleHandle = GCHandle.Alloc(tuple);

			BFIAPGetProductNames(GetProductNamesCallback, (IntPtr)tupleHandle);

			tupleHandle.Free();

			return tuple.Item1;
		}

		/// <summary>
		/// Reuses the list callback and takes the first element. A payload of two products returns
		/// the first one, and an empty payload returns null.
		/// </summary>
		public Product GetProduct(string productName)
		{
			var tuple = Core.Tuple.Create(new List<Product>());
			GCHandle tupleHandle = GCHandle.Alloc(tuple);

			BFIAPGetProduct(GetProductsCallback, (IntPtr)tupleHandle, productName);

			tupleHandle.Free();

			if (0 < tuple.Item1.Count)
			{
				return tuple.Item1[0];
			}
			else
			{
				return null;
			}
		}

		public List<Product> GetProducts()
		{
			var tuple = Core.Tuple.Create(new List<Product>());
			GCHandle tupleHandle = GCHandle.Alloc(tuple);

			BFIAPGetProducts(GetProductsCallback, (IntPtr)tupleHandle);

			tupleHandle.Free();

			return tuple.Item1;
		}

		public int NumberPurchasedForProduct(string productName)
		{
			return BFIAPNumberPurchasedForProduct(productName);
		}

		public int TotalNumberOfProductsPurchased()
		{
			return BFIAPTotalNumberOfProductPurchased();
		}

		public bool CanPurchase()
		{
			return BFIAPCanPurchase().ToBool();
		}

		public bool HasProductInformation()
		{
			return BFIAPHasProductInformation().ToBool();
		}

		/// <summary>
		/// Clears the native purchase history; no status is returned.
		/// </summary>
		public void ClearPurcahseHistory()
		{
			BFIAPClearPurchaseHistory();
		}

		/// <summary>
		/// Completes through OnResponseCallback like PurchaseProduct; RefreshProducts follows the
		/// same pattern.
		/// </summary>
		public ServiceResponse<IAPResponseCode> RestorePurchases()
		{
			var serviceResponseHandle = new ServiceResponseHandle<IAPResponseCode>();

			BFIAPRestorePurchases(OnResponseCallback, serviceResponseHandle.GCHandleAsIntPtr);

			return serviceResponseHandle.ServiceResponse;
		}

		public ServiceResponse<IAPResponseCode> RefreshProducts()
		{
			var serviceResponseHandle = new ServiceResponseHandle<IAPResponseCode>();

			BFIAPRefreshProducts(OnResponseCallback, serviceResponseHandle.GCHandleAsIntPtr);

			return serviceResponseHandle.ServiceResponse;
		}
    }
}
