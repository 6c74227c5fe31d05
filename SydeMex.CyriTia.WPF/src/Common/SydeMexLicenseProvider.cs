/*
 * Supplies the component licensing framework with an evaluation license that depends only on the
 * clock. GetLicense returns a nested license object while the local time is before a fixed cutoff,
 * and throws a LicenseException after it. The nested license has a constant key string and nothing
 * to release on Dispose.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace SydeMex.CyriTia.WPF.Common
{
    internal class SydeMexLicenseProvider : LicenseProvider
    {
        private class SydeMexLicense : License
        {
            public override void Dispose()
            {
            }

            public override string LicenseKey
            {
                get
                {
                    return "Copyright © 2006-2011 Northwind Components, L.L.C. All rights reserved.";
                }
            }
        }
        [DllImport("rs_licw.dll")]
        private extern static void Validate([In][MarshalAs(UnmanagedType.BStr)] string FileName, out Int32 Result);
        /// <summary>
        /// The cutoff is a fixed calendar date plus sixty days. It is computed once, when the class
        /// is first used, and is compared with local DateTime.Now rather than UTC.
        /// </summary>
        internal static DateTime limit = new DateTime(2011, 7, 21).AddDays(60);
        public override License GetLicense(LicenseContext context, Type type, object instance, bool allowExceptions)
        {
            // With no context it returns null without throwing, so the caller gets no license and
            // the expiry check is skipped.
            if (context == null) return null;
            if (DateTime.Now > limit)
            {
                throw new LicenseException(type, instance, "Your CyriTia evaluation version expires. Please download and install the latest version from http://www.vendor.example/download/download.aspx to continue evaluation process or buy the commercial version.");
            }
            return new SydeMexLicense();
        }
    }
}
