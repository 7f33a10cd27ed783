/*
 * Declares the abstract licensing service, reached through ServiceLocator. License is the data it
 * hands out: license items keyed by name, and an optional valid-to date from which the expiry
 * properties are derived. A missing item counts as quantity 0, and a missing date counts as never
 * expiring. Licensing failures use two error codes with default messages and are raised as
 * LicensingException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using BrariVan.Core.ServiceManagement;
using BrariVan.Framework.ErrorHandling;

namespace BrariVan.Core.Licensing
{
    /// <summary>
    /// The licensing service of the BrariVan! Services: the only source of the license.
    /// </summary>
    public abstract class Licensing : Service
    {
        public abstract License GetLicense();
    }

    public static class LicensingFactory
    {
        public static Licensing GetInstance()
        {
            return ServiceLocator.GetService<Licensing>(ServicesNames.Licensing);
        }

        /// <summary>
        /// The context is ignored; this gives the same result as the overload without it.
        /// </summary>
        public static Licensing GetInstance(object context)
        {
            return GetInstance();
        }
    }

    public enum LicenseType
    {
        Perpetual,
        Subscription
    }

    public enum ProductType
    {
        Standard,
        Professional,
        Enterprise,
        Demo
    }

    /// <summary>
    /// Names of the license items.
    /// </summary>
    public static class LicenseItemName
    {
        public const string TieredTypes = "TieredTypes";
        public const string NamedUsers = "NamedUsers";
        public const string ConcurrentUsers = "ConcurrentUsers";
        public const string WebEndUsers = "WebEndUsers";
        public const string Audits = "Audits";
        public const string MacAudits = "MacAudits";
        public const string RemoteControl = "RemoteControl";
    }

    public static class LicenseConstants
    {
        /// <summary>
        /// The valid-to date of a license that does not expire.
        /// </summary>
        public static readonly DateTime DoesNotExpire = DateTime.MaxValue.Date;
    }

    [Serializable]
    public class LicenseItem
    {
        public LicenseItem(string name, int quantity)
        {
            Name = name;
            Quantity = quantity;
        }

        public string Name { get; private set; }
        public int Quantity { get; private set; }
    }

    /// <summary>
    /// The license the services hand out: a plain data object.
    /// </summary>
    [Serializable]
    public class License : IDisposable
    {
        #region Fields

        /// <summary>
        /// Keyed by item name with the default, case-sensitive comparer.
        /// </summary>
        private readonly Dictionary<string, LicenseItem> _items = new Dictionary<string, LicenseItem>();
        private readonly DateTime? _validToDate;

        #endregion

        #region Constructors

        public License(string serialNumber, string companyName, ProductType productType, LicenseType licenseType, DateTime? validToDate, IEnumerable<LicenseItem> items)
        {
            SerialNumber = serialNumber;
            CompanyName = companyName;
            ProductType = productType;
            LicenseType = licenseType;
            _validToDate = validToDate;
            // If two items share a name, the later one wins. A null sequence makes the foreach
            // throw.
            foreach (LicenseItem item in items)
            {
                _items[item.Name] = item;
            }
        }

        #endregion

        #region Properties

        public string SerialNumber { get; private set; }
        public string CompanyName { get; private set; }
        public ProductType ProductType { get; private set; }
        public LicenseType LicenseType { get; private set; }

        public bool IsDemo
        {
            get { return ProductType == ProductType.Demo; }
        }

        public bool ValidToDateDefined
        {
            get { return _validToDate.HasValue; }
        }

        public DateTime ValidToDate
        {
            // A null date becomes DoesNotExpire, so callers never see a missing date here.
            get { return _validToDate ?? LicenseConstants.DoesNotExpire; }
        }

        public string ValidToDateAsString
        {
            // A date explicitly set to DoesNotExpire also shows "Does not expire". Other dates are
            // formatted with the current culture's short date pattern.
            get { return ValidToDate == LicenseConstants.DoesNotExpire ? "Does not expire" : ValidToDate.ToShortDateString(); }
        }

        public bool IsExpired
        {
            // Expired only when the date is strictly before today. Example: a license valid to
            // today is not expired until tomorrow, and DoesNotExpire is never expired.
            get { return ValidToDate < DateTime.Today; }
        }

        public ICollection<string> LicenseItemsNames
        {
            // Returns the dictionary's live key collection, not a copy.
            get { return _items.Keys; }
        }

        #endregion

        #region Methods

        public bool IsItemLicensed(string name)
        {
            // A missing item gets a placeholder of quantity 0, so this is false; a zero or
            // negative quantity is also false.
            return GetLicenseItem(name).Quantity > 0;
        }

        /// <summary>
        /// The item of that name; one of quantity 0 when the license lacks it.
        /// </summary>
        public LicenseItem GetLicenseItem(string name)
        {
            LicenseItem item;
            // The placeholder is new on each call and is not stored, so LicenseItemsNames does not
            // change.
            return _items.TryGetValue(name, out item) ? item : new LicenseItem(name, 0);
        }

        public override string ToString()
        {
            StringBuilder text = new StringBuilder();
            text.AppendLine("Serial number: " + SerialNumber);
            text.AppendLine("Company: " + CompanyName);
            text.AppendLine("Product: " + ProductType);
            text.AppendLine("License type: " + LicenseType);
            text.AppendLine("Valid to: " + ValidToDateAsString);
            text.AppendLine("Items:");
            // Sorting by name keeps the text from depending on the dictionary's order.
            foreach (LicenseItem item in _items.Values.OrderBy(i => i.Name))
            {
                text.AppendLine("    " + item.Name + ": " + item.Quantity);
            }

            return text.ToString();
        }

        /// <summary>
        /// Holds no resources; the body is empty.
        /// </summary>
        public void Dispose()
        {
        }

        #endregion
    }

    [Serializable]
    public sealed class LicensingErrorCode : ErrorCode
    {
        private LicensingErrorCode(string code) : base(code)
        {
        }

        /// <summary>
        /// Each attribute supplies the code's default message text.
        /// </summary>
        [DefaultErrorMessage("No BrariVan! license is installed on the BrariVan! Services.")]
        public static readonly LicensingErrorCode NoLicenseInstalled = new LicensingErrorCode("Licensing.001");

        /// <summary>
        /// The {0} in this message is filled from the parameters passed to LicensingException.
        /// </summary>
        [DefaultErrorMessage("The BrariVan! license expired on {0}.")]
        public static readonly LicensingErrorCode LicenseExpired = new LicensingErrorCode("Licensing.002");
    }

    [Serializable]
    public class LicensingException : BaseException
    {
        public LicensingException(ErrorCode code, params object[] parameters)
            : base(code, parameters)
        {
        }

        /// <summary>
        /// The serialization constructor lets a [Serializable] exception be rebuilt when it is
        /// deserialized.
        /// </summary>
        protected LicensingException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
