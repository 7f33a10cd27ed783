// Stand-in for the BrariVan! Services (a server): the licensing service, which always refuses, because
// no license is installed on the stand-in.

using BrariVan.Core.Licensing;

namespace BrariVan.Services
{
    /// <summary>
    /// The licensing service of the stand-in: no license is installed, so it hands out none.
    /// </summary>
    public class ServicesLicensing : Licensing
    {
        private readonly ServicesData _data;

        /// <summary>
        /// Creates the service over the stand-in's data.
        /// </summary>
        public ServicesLicensing(ServicesData data)
        {
            _data = data;
        }

        /// <summary>
        /// Always throws a <see cref="LicensingException"/>: no license is installed.
        /// </summary>
        public override License GetLicense()
        {
            throw new LicensingException(LicensingErrorCode.NoLicenseInstalled);
        }
    }
}
