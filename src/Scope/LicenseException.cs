/*
 * Defines the exceptions that license checks throw: an abstract base that carries the message, and
 * three concrete kinds for invalid, expired and deprecated licenses. Callers can catch one kind or
 * all of them through the base.
 */
using System;

namespace Scope {
    public abstract class LicenseException : Exception {
        public LicenseException(string message)
            : base(message) {
        }
    }

    public class InvalidLicenseException : LicenseException {
        public InvalidLicenseException(string message)
            : base(message) {
        }
    }

    public class ExpiredLicenseException : LicenseException {
        public ExpiredLicenseException(string message)
            : base(message) {
        }
    }

    /// <summary>
    /// LicenseFile.ReadData throws this when the text it parsed had no usable licenses array.
    /// </summary>
    public class DeprecatedLicenseException : LicenseException {
        public DeprecatedLicenseException(string message)
            : base(message) {
        }
    }
}
