namespace CaldeLia {
    using System;
    using System.Text;
    using System.Globalization;
    using System.Collections.Generic;
    using System.Web;
    using System.Threading;
    
    
    /// <summary>
    /// Diese Klasse hilft beim Umgang mit String-Objekten.
    /// </summary>
    public static class StringHelper {
        
        /// <summary>
        /// Internal State-Machine-State is only used in <see cref="tokenize"/>.
        /// </summary>
        private enum State {
            
            /// <summary>
            /// Start-State
            /// </summary>
            None,
            
            /// <summary>
            /// We are in a seperator group.
            /// </summary>
            InSeparator,
            
            /// <summary>
            /// We are in a quoted string group.
            /// </summary>
            InQuote,
        }
        
        /// <summary>
        /// Formatiert die Datei-Größe in einen String.
        /// </summary>
        /// <param name="fileSize">The file size.</param>
        /// <returns>The file size als String.</returns>
        public static string FormatFileSize(int fileSize) {
            // Delegates to the ulong overload, which holds all unit thresholds.
            return FormatFileSize((ulong)fileSize);
        }
        
        /// <summary>
        /// Formatiert die Datei-Größe in einen String.
        /// </summary>
        /// <param name="fileSize">The file size.</param>
        /// <returns>The file size als String.</returns>
        public static string FormatFileSize(long fileSize) {
            // Delegates to the ulong overload, which holds all unit thresholds.
            return FormatFileSize((ulong)fileSize);
        }
        
        /// <summary>
        /// Counts non-overlapping matches. Example: "aaa" with find "aa" leaves "a", so (3 - 1) / 2
        /// = 1. find must not be empty, since String.Replace throws on an empty search string.
        /// </summary>
        public static int CountOccurences(this string source, string find) {
            return (source.Length - source.Replace(find, string.Empty).Length) / find.Length;
        }

        /// <summary>
        /// Formatiert die Datei-Größe in einen String.
        /// </summary>
        /// <param name="fileSize">The file size.</param>
        /// <returns>The file size als String.</returns>
        public static string FormatFileSize(ulong fileSize) {
            // The decimal separator follows the current thread culture, so the same size can read
            // "1.5 MB" or "1,5 MB".
            CultureInfo ci = Thread.CurrentThread.CurrentCulture;
            
            // Try Octet
            if ((fileSize < (1024ul))) {
                // Below 1024 the size is shown as whole bytes with no decimals.
                return string.Format(ci, "{0} {1}", fileSize.ToString(), "Bytes");
            }
            // Try Kilo Octet
            if ((fileSize < (102400ul))) {
                // From 1024 up to 102399 bytes, kB is shown with one decimal. Example: 1536 / 1024
                // = "1.5 kB".
                return string.Format(ci, "{0:F1} {1}", fileSize / 1.024E+03, "kB");
            }
            // Try Groß Kilo Octet
            if ((fileSize < (1024ul * 1024ul))) {
                // From 100 kB up to 1 MB, integer division drops the decimals. Example: 205000 /
                // 1024 = 200 (200.19 truncated).
                return string.Format(ci, "{0} {1}", fileSize / (1024ul), "kB");
            }
            // Try Mega
            if ((fileSize < (1024ul * 1024ul * 1024ul))) {
                // MB with one decimal. Example: 1572864 / 1048576 = "1.5 MB".
                return string.Format(ci, "{0:F1} {1}", fileSize / 1.048576E+06, "MB");
            }
            // Try Giga
            if ((fileSize < (1024ul * 1024ul * 1024ul * 1024ul))) {
                // GB with two decimals, below 1024^4 bytes.
                return string.Format(ci, "{0:F2} {1}", fileSize / 1.073741824E+09, "GB");
            }
            // Must be Tera
            return string.Format(ci, "{0:F2} {1}", fileSize / 1.099511627776E+12, "TB");
        }

        /// <summary>
        /// Prueft alle angegebenen eMail-Adressen.
        /// </summary>
        /// <param name="emailAddresses">eMail Adressen</param>
        /// <returns>TRUE wenn alle angegebenen eMailadressen ok sind, sonst FALSE.</returns>
        public static bool IsValidEMailAddress(String[] emailAddresses) {
            // A null or empty array counts as invalid, not as "nothing to check".
            if ((emailAddresses == null)) {
                return false;
            }
            if ((emailAddresses.Length <= 0)) {
                return false;
            }
            // Each element is checked as one address and is not split again. The first invalid
            // element ends the check.
            foreach (string emailAddress in emailAddresses) {
                if (!doIsValidEMailAddress(emailAddress)) {
                    return false;
                }
            }
            return true;
        }
        
        /// <summary>
        /// Prueft alle eMail-Adressen, die durch ein Komma getrennt sind,
        /// aus dem aktuellen String.
        /// </summary>
        /// <param name="emailAddress">Die eMail-Adressen.</param>
        /// <returns>TRUE wenn alle angegebenen eMail Adressen ok sind, sonst FALSE.</returns>
        public static bool IsValidEMailAddress(string emailAddress) {
            // Null, empty and whitespace-only input is invalid.
            if ((emailAddress == null)) {
                return false;
            }
            if ((emailAddress.Trim().Length <= 0)) {
                return false;
            }
            // Invalid parts are kept here, so any bad part makes the whole string invalid.
            string[] emailAddresses = SplitEMailAddresses(emailAddress, false);
            // Input made only of separators, such as ";,", yields no addresses and is invalid.
            if ((emailAddresses.Length <= 0)) {
                return false;
            }
            foreach (string singleAddress in emailAddresses) {
                if (!doIsValidEMailAddress(singleAddress)) {
                    return false;
                }
            }
            return true;
        }
        
        /// <summary>
        /// Teilt eine angegebene e-Mail-Adresse sehr fehlertolerant auf.
        /// </summary>
        /// <param name="emailAddress">Eine e-Mail-Adresse.</param>
        /// <param name="removeInvalid">Nur gültige e-Mail-Adressen bleiben am Ende übrig.</param>
        /// <returns>Eine Liste von gefundenen e-Mail-Adressen.</returns>
        public static string[] SplitEMailAddresses(string emailAddress, bool removeInvalid) {
            // Null or empty input gives an empty array, never null.
            if (string.IsNullOrEmpty(emailAddress)) {
                return new string[0];
            }
            #region Splitten ------------------------------------------------
            // tokenize the string so that " contents are handled as a group
            IEnumerable<string> tokens = tokenize(emailAddress, new List<char>() {
                    '\"'}, new List<char>() {
                    ';', ',', '\r', '\n'});
            #endregion Splitten ------------------------------------------------
            List<string> newEmailAddresses = new List<string>();

            #region Konvertierung -----
            foreach (string inputEmailAddress in tokens) {
                // Whitespace-only tokens are dropped, so the result holds no empty entries.
                string outputEmailAddress = inputEmailAddress.Trim();
                if (!string.IsNullOrEmpty(outputEmailAddress)) {
                    if (removeInvalid) {
                        // The check trims internally, so the untrimmed token gives the same result
                        // as the trimmed one.
                        if (doIsValidEMailAddress(inputEmailAddress)) {
                            newEmailAddresses.Add(outputEmailAddress);
                        }
                    } else {
                        // Alle nehmen
                        newEmailAddresses.Add(outputEmailAddress);
                    }
                }
            }
            #endregion Konvertierung -----
            return newEmailAddresses.ToArray();
        }
        
        /// <summary>
        /// Core Tokenize Function
        /// </summary>
        /// <param name="input" />
        /// <param name="quotes"></param>
        /// <param name="separators"></param>
        /// <returns></returns>
        private static IEnumerable<string> tokenize(string input, ICollection<char> quotes, IList<char> separators) {
            List<string> tokens = new List<string>();
            // The appended separator makes the last token flush through the same path as all
            // others. separators must hold at least one element.
            input = (input + separators[0]);
            State state = State.None;
            State? overRideState = null;
            System.Text.StringBuilder builder = new System.Text.StringBuilder();
            foreach (char c in input) {
                switch (state) {
                    case State.None:
                        // Leading separators are skipped and never become part of a token.
                        if (separators.Contains(c)) {
                            // starting in seperator since we don't know better
                            continue;
                        } else if (quotes.Contains(c)) {
                            state = State.InQuote;
                        } else {
                            state = State.InSeparator;
                        }
                        break;
                    case State.InSeparator:
                        if (separators.Contains(c)) {
                            // A separator outside quotes ends the token. It goes through the flush
                            // below and is not appended.
                            overRideState = State.None;
                        } else if (quotes.Contains(c)) {
                            state = State.InQuote;
                        }
                        break;
                    case State.InQuote:
                        // Inside quotes every character is kept, including separators, until the
                        // next quote character; the token then goes on to the next separator.
                        if (quotes.Contains(c)) {
                            state = State.InSeparator;
                        }
                        break;
                }
                // Flushed tokens are trimmed, and empty ones are not added.
                if (overRideState.HasValue) {
                    string substr = builder.ToString().Trim();
                    if (!string.IsNullOrEmpty(substr)) {
                        tokens.Add(substr);
                    }
                    builder = new System.Text.StringBuilder();
                    state = overRideState.Value;
                    overRideState = null;
                } else {
                    builder.Append(c);
                }
            }
            return tokens.ToArray();
        }
        
        /// <summary>
        /// Prueft die angegebene eMail auf Gueltigkeit.
        /// </summary>
        /// <param name="emailAddress">die eMail.</param>
        /// <returns>.true wenn ok, sonst .false.</returns>
        private static bool doIsValidEMailAddress(string emailAddress) {
            string trimmedMailAddress = extractEMailAddress(emailAddress).Trim();

            // Simulate empty content as invalid address
            if (trimmedMailAddress.Length <= 0) {
                return false;
            }

            int index = trimmedMailAddress.IndexOf("@");

            // no @ 
            if ((index < 0) ||
                (trimmedMailAddress.LastIndexOf(".") < (index + 1))) {
                return false;
                // more than one @
            } else if (trimmedMailAddress.IndexOf("@", (index + 1)) > index) {
                return false;
            } else if (trimmedMailAddress.Substring((index + 1), 1) == ".") {
                // no dot after @
                return false;
            } else if (trimmedMailAddress.Substring((trimmedMailAddress.Length - 2)).IndexOf(".") > 0) {
                // no dot at the end
                return false;
            }
            return true;
        }

        /// <summary>
        /// Extracts the E-Mail-Address of a text blob from e.g. Office.
        /// </summary>
        /// <param name="address"> e.g. Name &lt;address@info.com&gt; </param>
        /// <returns> address@info.com </returns>
        private static string extractEMailAddress(string address) {
            if ((string.IsNullOrEmpty(address))) {
                return string.Empty;
            }

            // Whitespace-only input becomes an empty string.
            address = address.Trim();
            if ((string.IsNullOrEmpty(address))) {
                return string.Empty;
            }

            // Only the first '<' and the first '>' are used. If '>' comes before '<', the whole
            // trimmed text is returned.
            int idxOpen = address.IndexOf('<');
            int idxClose = address.IndexOf('>');
            if (((idxOpen >= 0) && (idxClose > idxOpen))) {
                return address.Substring((idxOpen + 1), ((idxClose - idxOpen) - 1));
            } else {
                return address;
            }
        }
    }
}
