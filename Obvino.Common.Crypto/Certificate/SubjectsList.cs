/*
 * Collects subject names by type ("app", "user", "server", "domain", "ca") while a certificate
 * chain is walked, and refuses a second, different name for a type already set. A conflict sets
 * IsValid to false and records the message. The type can't be reset, and later adds for other
 * types still go through. The copy constructor lets a caller branch from a partly built list.
 */
using System;
using System.Collections.Generic;

namespace Obvino.Common.Crypto.Certificate
{
    public class SubjectsList
    {
        /// <summary>
        /// Each of these gives null when that type has not been added.
        /// </summary>
        public string App => GetSubject("app");
        public string User => GetSubject("user");
        public string Server => GetSubject("server");
        public string Domain => GetSubject("domain");
        public string CertificateAuthority => GetSubject("ca");

        public Dictionary<string, string> Subjects;
        public bool IsValid;
        public string ErrorMessage;

        /// <summary>
        /// A null source gives an empty, valid list; otherwise the dictionary is copied, so adds on
        /// the copy leave the source unchanged.
        /// </summary>
        public SubjectsList(SubjectsList source)
        {
            if (source == null)
            {
                Subjects = new Dictionary<string, string>(6);
                IsValid = true;
                ErrorMessage = String.Empty;
            }
            else
            {
                Subjects = new Dictionary<string, string>(source.Subjects);
                IsValid = source.IsValid;
                ErrorMessage = source.ErrorMessage;
            }
        }

        /// <summary>
        /// A conflict needs both an earlier value and a different new one, so adding the same name
        /// twice is accepted.
        /// </summary>
        private bool Overwriting(string oldValue, string newValue)
        {
            if (oldValue == null || newValue == oldValue)
                return false;
            else
                return true;

        }

        /// <summary>
        /// Example: ("user", "a") returns true; a later ("user", "b") returns false, keeps "a" and
        /// sets IsValid to false.
        /// </summary>
        public bool AddSubject(string subjectType, string subjectName)
        {
            string oldValue = null;
            Subjects.TryGetValue(subjectType, out oldValue);

            if (Overwriting(oldValue, subjectName))
            {
                ErrorMessage = "Error with SubjectType='" + subjectType + "' - certificate chain cannot contain different values '" + oldValue + "' and '" + subjectName + "'";
                IsValid = false;
                return false;
            }

            Subjects[subjectType] = subjectName;
            return true;
        }

        private string GetSubject(string subjectType)
        {
            string value  = null;
            // The null-conditional gives null when Subjects itself is null, and TryGetValue leaves
            // value null when the type is missing.
            Subjects?.TryGetValue(subjectType, out value);
            return value;
        }


        public string ToShortStr()
        {
            return String.Empty;
        }
    }
}
