// Stand-in for Unity IAP receipt validation (UnityEngine.Purchasing.Security): accepts only receipts the stand-in store issued.
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.Json;

namespace UnityEngine.Purchasing.Security {
    public class GooglePlayTangle {
        public static byte[] Data() {
            return Encoding.ASCII.GetBytes("stand-in google play tangle");
        }
    }

    public class AppleTangle {
        public static byte[] Data() {
            return Encoding.ASCII.GetBytes("stand-in apple tangle");
        }
    }

    public interface IPurchaseReceipt {
        string productID { get; }
        string transactionID { get; }
        DateTime purchaseDate { get; }
    }

    public class IAPSecurityException : Exception {
        public IAPSecurityException(string message) : base(message) {
        }
    }

    public class CrossPlatformValidator {
        public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, string appBundleId) {
        }

        public IPurchaseReceipt[] Validate(string receipt) {
            var issued = receipt == null ? null : IssuedReceipt.Find(receipt);
            if (issued == null) {
                Console.WriteLine("[IAP] receipt refused");
                throw new IAPSecurityException("The receipt was not issued by the store");
            }
            Console.WriteLine("[IAP] receipt valid, transaction " + issued.transactionID);
            return new IPurchaseReceipt[] { issued };
        }
    }

    // The receipts the stand-in store issued, by their exact text.
    internal class IssuedReceipt : IPurchaseReceipt {
        private static readonly Dictionary<string, IssuedReceipt> issued = new Dictionary<string, IssuedReceipt>();

        public string productID { get; private set; }
        public string transactionID { get; private set; }
        public DateTime purchaseDate { get; private set; }

        internal static string Issue(string productId, string transactionId) {
            var r = new IssuedReceipt { productID = productId, transactionID = transactionId, purchaseDate = DateTime.UtcNow };
            var text = JsonSerializer.Serialize(new Dictionary<string, string> {
                { "Store", "StandInStore" }, { "TransactionID", transactionId }, { "ProductID", productId },
                { "PurchaseDate", r.purchaseDate.ToString("o") } });
            issued[text] = r;
            return text;
        }

        internal static IssuedReceipt Find(string receipt) {
            IssuedReceipt r;
            return issued.TryGetValue(receipt, out r) ? r : null;
        }
    }
}
