/*
 * Represents a user with role flags and a password-derived hash. Setting Password stores Hash as
 * the Base64 MD5 of the ASCII bytes of UserName followed by Password. HasValidHash recomputes that
 * value and compares it with Hash. If UserName changes after Password is set, HasValidHash returns
 * false until Password is set again.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace CyraNor
{
    public class UserWithRoles
    {
        private string password;

        public string UserName { get; set; }
        public DateTime RegistrationDate { get; set; }
        public DateTime LastSignInDate { get; set; }
        public List<UserRole> UserRoles { get; set; }
        /// <summary>
        /// Zeby bylo szybciej
        /// </summary>
        public bool[] Roles { get; set; }
        public string Password
        {
            get
            {
                return password;
            }
            set
            {
                password = value;
                SetHash();
            }
        }
        public bool SavePassword { get; set; }
        public string Message { get; set; }
        public bool Error { get; set; }
        public string Hash { get; set; }

        public UserWithRoles()
        {
            
        }

        /// <summary>
        /// Indexes Roles by the RoleName number and throws if Roles is null or too short. For
        /// example, OnlineLocation is 16, so Roles needs 17 entries.
        /// </summary>
        public bool IsInRole(RoleName roleName)
        {
            bool isInRole = Roles[(int)roleName];
            return isInRole;
        }

        public bool Admin
        {
            get
            {
                return IsInRole(RoleName.Admin);
            }
        }
        public bool Authorized
        {
            get
            {
                return IsInRole(RoleName.Authorized);
            }
        }

        private void SetHash()
        {
            Hash = CalculateValidHash();
        }

        private string CalculateValidHash()
        {
            // A null UserName or Password adds nothing to the string.
            string valueToHash = UserName + Password;
            using (System.Security.Cryptography.HashAlgorithm hashAlgorithm = System.Security.Cryptography.MD5.Create())
                return Convert.ToBase64String(hashAlgorithm.ComputeHash(Encoding.ASCII.GetBytes(valueToHash)));
        }

        public bool HasValidHash()
        {
            // A null or empty Hash is never valid, even when the recomputed hash would match.
            return Hash != null && Hash != "" && Hash == CalculateValidHash();
        }
    }
}
