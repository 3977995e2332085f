/*
 * Gathers static helpers that turn values into strings and back: password-based AES encryption of
 * text, chat text and file names, XML and JSON serialization to strings and files, minute counts
 * to compact duration text, licence and fingerprint records to encrypted tokens, and byte counts
 * to readable sizes. Every AES routine derives its key and IV afresh from a fixed passphrase and
 * salt through Rfc2898DeriveBytes, so output only round-trips through the matching decrypt method
 * with the same passphrase. Database-path, default-key, licence and fingerprint routines chain
 * down through the public Encrypt/Decrypt string overloads to private byte-level ones, and each
 * layer checks the same six integers before forwarding them.
 */
using Newtonsoft.Json;

using System;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace Caldaria.WorkOrganizer.CommonLayout.Helpers
{
    /// <summary>
    /// Static class, so its extension methods are available on string, int and any T wherever its
    /// namespace is imported.
    /// </summary>
    public static class StringOperationHelper
    {
        /// <summary>
        /// Passphrase for the file-name routines only; the text and chat routines carry their own
        /// local passphrases.
        /// </summary>
        private static readonly string Key = "<FILE_NAME_KEY>";
        /// <summary>
        /// Passphrase that EncryptWithDefaultPublicKey and DecryptWithDefaultPublicKey hand to the
        /// string-level Encrypt and Decrypt.
        /// </summary>
        private const string PRIVATE_KEY = "<PRIVATE_KEY>";
        /// <summary>
        /// Prefix joined with a caller-supplied public key to form the passphrase for licence and
        /// fingerprint tokens.
        /// </summary>
        private const string PRIVATE_KEY_FOR_LICENCE = "<LICENCE_KEY>";
        public static string PRIVATE_KEY_FOR_PASSWORD = "<PASSWORD_KEY>";

        /// <summary>
        /// Encrypts text as UTF-16 bytes with AES under a fixed passphrase and returns Base64; null
        /// or empty input and any exception both yield an empty string, so callers cannot tell
        /// failure from empty input.
        /// </summary>
        public static string EncryptString(string clearText)
        {
            try
            {
                if (!string.IsNullOrEmpty(clearText))
                {
                    string EncryptionKey = "<ENCRYPTION_KEY>";
                    // Encoding.Unicode gives two bytes per character, so "ab" becomes 4 bytes,
                    // padded to one 16-byte block, which encodes to 24 Base64 characters.
                    byte[] clearBytes = Encoding.Unicode.GetBytes(clearText);
                    using (Aes encryptor = Aes.Create())
                    {
                        // The constructor without an iteration count uses its default count;
                        // DecryptString must build the identical derivation or the bytes will not
                        // match.
                        Rfc2898DeriveBytes pdb = new Rfc2898DeriveBytes(EncryptionKey, Encoding.UTF8.GetBytes("<SALT_PLACEHOLDER>"));

                        // The first 32 derived bytes become the key and the next 16 the IV, so the
                        // order of these two calls must mirror DecryptString.
                        encryptor.Key = pdb.GetBytes(32);
                        encryptor.IV = pdb.GetBytes(16);
                        using (MemoryStream ms = new MemoryStream())
                        {
                            using (CryptoStream cs = new CryptoStream(ms, encryptor.CreateEncryptor(), CryptoStreamMode.Write))
                            {
                                cs.Write(clearBytes, 0, clearBytes.Length);
                                // Closing the CryptoStream flushes the final padded block into ms;
                                // reading ms before this would lose the last block.
                                cs.Close();
                            }
                            clearText = Convert.ToBase64String(ms.ToArray());
                        }
                    }
                    return clearText;
                }
                else
                {
                    return "";
                }
            }
            catch
            {
                return "";
            }
        }
        /// <summary>
        /// Reverses EncryptString: decodes Base64, decrypts with the same derived key and IV, and
        /// reads UTF-16 text; malformed Base64, a null argument or a padding failure from corrupt
        /// data all return an empty string.
        /// </summary>
        public static string DecryptString(string cipherText)
        {
            try
            {
                string EncryptionKey = "<ENCRYPTION_KEY>";
                byte[] cipherBytes = Convert.FromBase64String(cipherText);
                using (Aes encryptor = Aes.Create())
                {
                    Rfc2898DeriveBytes pdb = new Rfc2898DeriveBytes(EncryptionKey, Encoding.UTF8.GetBytes("<SALT_PLACEHOLDER>"));
                    encryptor.Key = pdb.GetBytes(32);
                    encryptor.IV = pdb.GetBytes(16);
                    using (MemoryStream ms = new MemoryStream())
                    {
                        using (CryptoStream cs = new CryptoStream(ms, encryptor.CreateDecryptor(), CryptoStreamMode.Write))
                        {
                            cs.Write(cipherBytes, 0, cipherBytes.Length);
                            cs.Close();
                        }
                        // Must decode with Encoding.Unicode, matching the UTF-16 bytes
                        // EncryptString encrypted.
                        cipherText = Encoding.Unicode.GetString(ms.ToArray());
                    }
                }
                return cipherText;
            }
            catch
            {
                return "";
            }
        }
        /// <summary>
        /// Same algorithm and encoding as EncryptString but with its own passphrase, so output from
        /// one pair cannot be decrypted by the other; empty input or failure returns an empty
        /// string.
        /// </summary>
        public static string EncryptChatString(string clearText)
        {

            try
            {
                if (!string.IsNullOrEmpty(clearText))
                {
                    // Passphrase shared with DecryptChatString; changing one without the other
                    // breaks every stored chat value.
                    string EncryptionKey = "<CHAT_ENCRYPTION_KEY>";
                    byte[] clearBytes = Encoding.Unicode.GetBytes(clearText);
                    using (Aes encryptor = Aes.Create())
                    {
                        Rfc2898DeriveBytes pdb = new Rfc2898DeriveBytes(EncryptionKey, Encoding.UTF8.GetBytes("<SALT_PLACEHOLDER>"));

                        encryptor.Key = pdb.GetBytes(32);
                        encryptor.IV = pdb.GetBytes(16);
                        using (MemoryStream ms = new MemoryStream())
                        {
                            using (CryptoStream cs = new CryptoStream(ms, encryptor.CreateEncryptor(), CryptoStreamMode.Write))
                            {
                                cs.Write(clearBytes, 0, clearBytes.Length);
                                cs.Close();
                            }
                            clearText = Convert.ToBase64String(ms.ToArray());
                        }
                    }
                    return clearText;
                }
                else
                {
                    return "";
                }
            }
            catch
            {
                return "";
            }
        }
        /// <summary>
        /// Mirror of EncryptChatString; a value encrypted by EncryptString decrypts here to garbage
        /// or fails padding and returns an empty string.
        /// </summary>
        public static string DecryptChatString(string cipherText)
        {
            try
            {
                // Must match the passphrase in EncryptChatString exactly.
                string EncryptionKey = "<CHAT_ENCRYPTION_KEY>";
                byte[] cipherBytes = Convert.FromBase64String(cipherText);
                using (Aes encryptor = Aes.Create())
                {
                    Rfc2898DeriveBytes pdb = new Rfc2898DeriveBytes(EncryptionKey, Encoding.UTF8.GetBytes("<SALT_PLACEHOLDER>"));
                    encryptor.Key = pdb.GetBytes(32);
                    encryptor.IV = pdb.GetBytes(16);
                    using (MemoryStream ms = new MemoryStream())
                    {
                        using (CryptoStream cs = new CryptoStream(ms, encryptor.CreateDecryptor(), CryptoStreamMode.Write))
                        {
                            cs.Write(cipherBytes, 0, cipherBytes.Length);
                            cs.Close();
                        }
                        cipherText = Encoding.Unicode.GetString(ms.ToArray());
                    }
                }
                return cipherText;
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// Encrypts a file name as UTF-8 in a single TransformFinalBlock call with 10000 derivation
        /// iterations, then makes it Base64url so it contains no '+', '/' or '='. Key and IV derive
        /// from constants, so the same name always yields the same encoded name. Nothing is caught:
        /// a null name throws from GetBytes.
        /// </summary>
        public static string EncryptChatFileName(this string fileName)
        {
            // Create an AES object.
            Aes aesAlg = Aes.Create();

            // Define parameters.
            Rfc2898DeriveBytes pdb = new Rfc2898DeriveBytes(Key, Encoding.UTF8.GetBytes("<FILE_NAME_SALT>"), 10000);
            // Key takes the first 32 derived bytes and IV the next 16; DecryptChatFileName repeats
            // the same order with the same salt and count.
            aesAlg.Key = pdb.GetBytes(32);
            aesAlg.IV = pdb.GetBytes(16);

            // Create an encryptor to perform the stream transform.
            ICryptoTransform encryptor = aesAlg.CreateEncryptor();

            // Convert the filename to bytes.
            byte[] plainBytes = Encoding.UTF8.GetBytes(fileName);

            // Perform the encryption.
            byte[] encryptedBytes = encryptor.TransformFinalBlock(plainBytes, 0, plainBytes.Length);

            // Convert encrypted bytes to a Base64 string.
            string base64Encrypted = Convert.ToBase64String(encryptedBytes);

            // Return encoded Base64 URL string.
            return Base64UrlEncode(base64Encrypted);
        }

        /// <summary>
        /// Reverses EncryptChatFileName by restoring standard Base64, decoding and decrypting; any
        /// malformed input or key mismatch throws to the caller rather than returning a default.
        /// </summary>
        public static string DecryptChatFileName(this string encryptedFileName)
        {
            // Create an AES object.
            Aes aesAlg = Aes.Create();

            // Define parameters.
            Rfc2898DeriveBytes pdb = new Rfc2898DeriveBytes(Key, Encoding.UTF8.GetBytes("<FILE_NAME_SALT>"), 10000);
            // Derivation must match EncryptChatFileName in passphrase, salt, iteration count and
            // order of key then IV.
            aesAlg.Key = pdb.GetBytes(32);
            aesAlg.IV = pdb.GetBytes(16);

            // Decode Base64 URL string to Base64 string.
            string base64Encrypted = Base64UrlDecode(encryptedFileName);

            // Convert Base64 string to bytes.
            byte[] encryptedBytes = Convert.FromBase64String(base64Encrypted);

            // Create a decryptor to perform the stream transform.
            ICryptoTransform decryptor = aesAlg.CreateDecryptor();

            // Perform the decryption.
            byte[] decryptedBytes = decryptor.TransformFinalBlock(encryptedBytes, 0, encryptedBytes.Length);

            // Convert bytes to string.
            return Encoding.UTF8.GetString(decryptedBytes);
        }

        /// <summary>
        /// Turns Base64 into its URL and file-name form: "ab+/==" becomes "ab-_".
        /// </summary>
        private static string Base64UrlEncode(string base64)
        {
            // Trailing '=' padding is dropped; Base64UrlDecode restores it from the length.
            return base64.Replace('+', '-').Replace('/', '_').TrimEnd('=');
        }

        /// <summary>
        /// Undoes Base64UrlEncode, padding back to a multiple of four: 22 characters get "==" to
        /// reach 24, 23 get "=". A length that leaves remainder 1 gets three '=' and
        /// FromBase64String then rejects it.
        /// </summary>
        private static string Base64UrlDecode(string base64Url)
        {
            string base64 = base64Url.Replace('-', '+').Replace('_', '/');
            while (base64.Length % 4 != 0) base64 += "=";
            return base64;
        }

        /// <summary>
        /// Builds a T from an XML string; malformed XML or a root element that does not match T
        /// makes XmlSerializer throw InvalidOperationException to the caller.
        /// </summary>
        public static T DeserializeFromXmlString<T>(this string xml) where T : new()
        {
            T result = new T();

            // XmlSerializer needs a public parameterless constructor on T, which the new()
            // constraint also ensures.
            XmlSerializer serializer = new XmlSerializer(typeof(T));
            StringReader sr = new StringReader(xml);
            result = (T)serializer.Deserialize(sr);

            return result;
        }

        /// <summary>
        /// Formats a minute count as hours and minutes, treating negatives by their absolute value:
        /// 125 gives "2h5m", 60 gives "1h", 0 gives "0". With showEmptyZero each zero part becomes
        /// a bare "0", so 60 gives "1h0" and 0 gives "00".
        /// </summary>
        public static string GetTimeFormatFromMinutesOnlyHours(int newValue, bool showEmptyZero = false)
        {
            if (newValue < 0)
            {
                newValue *= -1;
            }

            string returnTime = string.Empty;

            try
            {
                int minutes = int.Parse(newValue.ToString());
                int hours = minutes / 60;
                int minReturn = minutes % 60;

                // The zero placeholder carries no unit suffix, which is why showEmptyZero output
                // can read as "05m" for 5 minutes.
                string empty = showEmptyZero ? "0" : string.Empty;

                string hText = hours > 0 ? $"{hours}h" : empty;
                string minText = minReturn > 0 ? $"{minReturn}m" : empty;

                returnTime = $"{hText}{minText}";
            }
            catch (Exception ex)
            {

            }


            // Without showEmptyZero a zero input leaves both parts empty, so this fallback
            // supplies "0".
            return string.IsNullOrEmpty(returnTime) ? "0" : returnTime;
        }

        /// <summary>
        /// Breaks a minute count into years, days, hours and minutes, using 1440 minutes per day
        /// and the length of the current calendar year: 1500 gives "1d1h". Negatives use their
        /// absolute value, and zero parts are dropped or shown as "0" as in the hours-only variant.
        /// </summary>
        public static string GetTimeFormatFromMinutes(this int newValue, bool showEmptyZero = false)
        {
            if (newValue < 0)
            {
                newValue *= -1;
            }

            string returnTime = string.Empty;

            try
            {
                int minutes = int.Parse(newValue.ToString());

                // Year length follows DateTime.Now, so output changes with the current year:
                // 525600 minutes shows "1y" in a 365-day year but "365d" in a leap year, where a
                // year is 527040 minutes.
                int daysInYear = DateTime.IsLeapYear(DateTime.Now.Year) ? 366 : 365;
                int year = minutes / (daysInYear * 1440);
                // Each lower unit works on the remainder of the unit above: 1500 % 525600 = 1500,
                // /1440 = 1 day, leaving 60 minutes, which is 1 hour and 0 minutes.
                int day = (minutes % (daysInYear * 1440)) / 1440;
                int hours = (minutes % (daysInYear * 1440)) % 1440 / 60;
                int minReturn = (minutes % (daysInYear * 1440)) % 1440 % 60;

                string empty = showEmptyZero ? "0" : string.Empty;

                string yText = year > 0 ? $"{year}y" : empty;
                string dText = day > 0 ? $"{day}d" : empty;
                string hText = hours > 0 ? $"{hours}h" : empty;
                string minText = minReturn > 0 ? $"{minReturn}m" : empty;

                returnTime = $"{yText}{dText}{hText}{minText}";
            }
            catch (Exception ex)
            {

            }


            return string.IsNullOrEmpty(returnTime) ? "0" : returnTime;
        }

        /// <summary>
        /// Serializes an object to indented UTF-8 XML text; with useNamespaces the default xsi and
        /// xsd declarations are suppressed by passing an empty namespace map. The UTF-8 byte-order
        /// mark the writer puts first is removed before returning.
        /// </summary>
        public static string SerializeToXmlString<T>(this T xmlObject, bool useNamespaces = true)
        {
            XmlSerializer xmlSerializer = new XmlSerializer(typeof(T));
            MemoryStream memoryStream = new MemoryStream();
            // XmlTextWriter with Encoding.UTF8 writes the encoding preamble to the stream ahead of
            // the XML declaration.
            XmlTextWriter xmlTextWriter = new XmlTextWriter((Stream)memoryStream, Encoding.UTF8);
            xmlTextWriter.Formatting = System.Xml.Formatting.Indented;

            if (useNamespaces)
            {
                XmlSerializerNamespaces namespaces = new XmlSerializerNamespaces();

                // Add an empty namespace and empty value  
                namespaces.Add("", "");
                xmlSerializer.Serialize(xmlTextWriter, xmlObject, namespaces);
            }
            else
                xmlSerializer.Serialize(xmlTextWriter, xmlObject);

            var xmlString = Encoding.UTF8.GetString(memoryStream.ToArray());

            // The three-byte UTF-8 preamble decodes to the single character U+FEFF, which is what
            // the string starts with.
            var byteOrderMarkUtf8 = Encoding.UTF8.GetString(Encoding.UTF8.GetPreamble());
            if (xmlString.StartsWith(byteOrderMarkUtf8))
            {
                // Leaving the mark in place would put an invisible character before the XML
                // declaration, which some parsers reject.
                xmlString = xmlString.Remove(0, byteOrderMarkUtf8.Length);
            }

            return xmlString;
        }

        /// <summary>
        /// Thin wrapper over JsonConvert.DeserializeObject with default settings; malformed JSON
        /// throws JsonException to the caller.
        /// </summary>
        internal static T DeserializeFromJSONString<T>(this string jsonString)
        {
            var result = JsonConvert.DeserializeObject<T>(jsonString);

            return result;
        }
        /// <summary>
        /// Indented by default; ReferenceLoopHandling.Ignore skips a property that would point back
        /// to an object already being serialized instead of throwing, so cyclic graphs serialize
        /// with those links left out.
        /// </summary>
        internal static string SerializeToJSONString<T>(this T jsonConformObject, Newtonsoft.Json.Formatting formatting  = Newtonsoft.Json.Formatting.Indented)
        {
            var jsonString = JsonConvert.SerializeObject(jsonConformObject, formatting ,new JsonSerializerSettings()
            {
                ReferenceLoopHandling = Newtonsoft.Json.ReferenceLoopHandling.Ignore
            });

            return jsonString;
        }

        /// <summary>
        /// Writes SerializeToXmlString output to a file, replacing any existing content. Any
        /// failure, from serialization or from the file system, surfaces as a plain Exception with
        /// no message or inner exception.
        /// </summary>
        public static void SerializeToXmlFile<T>(T xmlObject, string filename, bool useNamespaces = true)
        {

            try
            {
                string text = SerializeToXmlString(xmlObject, useNamespaces);

                File.WriteAllText(filename, text);
            }
            catch
            {
                throw new Exception();
            }
        }

        /// <summary>
        /// Reads a whole XML file and deserializes it via DeserializeFromXmlString; a missing file
        /// throws FileNotFoundException before any read, and parse errors propagate unchanged.
        /// </summary>
        public static T DeserializeFromXmlFile<T>(string filename) where T : new()
        {
            if (!File.Exists(filename))
            {
                throw new FileNotFoundException();
            }
            string xml = File.ReadAllText(filename);
            return DeserializeFromXmlString<T>(xml);
        }
        #region encrypt, decrypt

        /// <summary>
        /// Encrypts a database path with the default key. The six arguments must be exactly these
        /// values in this order, or it throws; they are then passed unchanged down every layer
        /// below, each of which repeats the check.
        /// </summary>
        public static string EncryptPathToDatabase(string path, params int[] chceksums)
        {
            // Passes only when exactly six values arrive in this order; five or seven values, or
            // any value out of place, fall to the else branch.
            if (chceksums.Length == 6 &&
              chceksums[0] == 135748 &&
              chceksums[1] == 1748 &&
              chceksums[2] == 28448 &&
              chceksums[3] == 138578 &&
              chceksums[4] == 1444874 &&
              chceksums[5] == 955785)

            {
                return EncryptWithDefaultPublicKey(path, 135748, 1748, 28448, 138578, 1444874, 955785);
            }
            else
            {
                throw new Exception("can not encrypt.1");
            }
        }
        /// <summary>
        /// Decrypts a path produced by EncryptPathToDatabase after the same six-value check;
        /// decryption failures arrive from Decrypt as ArgumentException.
        /// </summary>
        public static string DecryptPathToDatabase(string path, params int[] chceksums)
        {
            if (chceksums.Length == 6 &&
              chceksums[0] == 135748 &&
              chceksums[1] == 1748 &&
              chceksums[2] == 28448 &&
              chceksums[3] == 138578 &&
              chceksums[4] == 1444874 &&
              chceksums[5] == 955785)
            {
                return DecryptWithDefaultPublicKey(path, 135748, 1748, 28448, 138578, 1444874, 955785);

            }
            else
            {
                throw new Exception("can not decrypt.1");
            }
        }

        /// <summary>
        /// Encrypts text with the PRIVATE_KEY passphrase after the six-value check;
        /// DecryptWithDefaultPublicKey is its only counterpart.
        /// </summary>
        public static string EncryptWithDefaultPublicKey(this string text, params int[] chceksums)
        {
            if (chceksums.Length == 6 &&
              chceksums[0] == 135748 &&
              chceksums[1] == 1748 &&
              chceksums[2] == 28448 &&
              chceksums[3] == 138578 &&
              chceksums[4] == 1444874 &&
              chceksums[5] == 955785)
            {
                return Encrypt(text, PRIVATE_KEY, 135748, 1748, 28448, 138578, 1444874, 955785);
            }
            else
            {
                throw new Exception("can not encrypt.2");
            }
        }
        /// <summary>
        /// Decrypts text produced by EncryptWithDefaultPublicKey; text encrypted under any other
        /// passphrase throws ArgumentException from Decrypt.
        /// </summary>
        public static string DecryptWithDefaultPublicKey(this string text, params int[] chceksums)
        {
            if (chceksums.Length == 6 &&
              chceksums[0] == 135748 &&
              chceksums[1] == 1748 &&
              chceksums[2] == 28448 &&
              chceksums[3] == 138578 &&
              chceksums[4] == 1444874 &&
              chceksums[5] == 955785)
            {
                return Decrypt(text, PRIVATE_KEY, 135748, 1748, 28448, 138578, 1444874, 955785);
            }
            else
            {
                throw new Exception("can not decrypt.2");
            }
        }

        /// <summary>
        /// Encrypts UTF-8 text under a passphrase and returns Base64. The passphrase is hashed with
        /// SHA-256 to 32 bytes, which then seeds key derivation in the private Encrypt. Null text
        /// returns null, a null passphrase acts as empty, and any failure is rethrown as
        /// ArgumentException carrying the original message.
        /// </summary>
        public static string Encrypt(string text, string publicKey, params int[] chceksums)
        {
            if (chceksums.Length == 6 &&
              chceksums[0] == 135748 &&
              chceksums[1] == 1748 &&
              chceksums[2] == 28448 &&
              chceksums[3] == 138578 &&
              chceksums[4] == 1444874 &&
              chceksums[5] == 955785)
            {
                try
                {
                    if (text == null)
                    {
                        return null;
                    }

                    if (publicKey == null)
                    {
                        publicKey = string.Empty;
                    }

                    // Get the bytes of the string
                    byte[] bytesToBeEncrypted = Encoding.UTF8.GetBytes(text);
                    byte[] passwordBytes = Encoding.UTF8.GetBytes(publicKey);

                    // Hash the password with SHA256
                    passwordBytes = SHA256.Create().ComputeHash(passwordBytes);

                    // "abc" is 3 bytes, padded by CBC to one 16-byte block, so the Base64 result
                    // below is 24 characters.
                    byte[] bytesEncrypted = Encrypt(bytesToBeEncrypted, passwordBytes, 135748, 1748, 28448, 138578, 1444874, 955785);

                    string result = Convert.ToBase64String(bytesEncrypted);
                    return result;
                }
                catch (Exception ex)
                {
                    throw new ArgumentException("Can not encrypt text with the public key. Check the publick key. Message /" + ex.Message + "/");
                }
            }
            else
            {
                throw new Exception("can not encrypt.3");
            }
        }
        /// <summary>
        /// Reverses Encrypt: text must be Base64 from Encrypt and the passphrase must be identical,
        /// since it goes through the same SHA-256 hash and derivation. Null text returns null;
        /// malformed Base64 or a padding failure is rethrown as ArgumentException.
        /// </summary>
        public static string Decrypt(string text, string publicKey, params int[] chceksums)
        {
            if (chceksums.Length == 6 &&
              chceksums[0] == 135748 &&
              chceksums[1] == 1748 &&
              chceksums[2] == 28448 &&
              chceksums[3] == 138578 &&
              chceksums[4] == 1444874 &&
              chceksums[5] == 955785)
            {
                try
                {
                    if (text == null)
                    {
                        return null;
                    }

                    if (publicKey == null)
                    {
                        publicKey = string.Empty;
                    }

                    // Get the bytes of the string
                    byte[] bytesToBeDecrypted = Convert.FromBase64String(text);
                    byte[] passwordBytes = Encoding.UTF8.GetBytes(publicKey);

                    // Hash the password with SHA256
                    passwordBytes = SHA256.Create().ComputeHash(passwordBytes);

                    byte[] bytesDecrypted = Decrypt(bytesToBeDecrypted, passwordBytes, 135748, 1748, 28448, 138578, 1444874, 955785);

                    string result = Encoding.UTF8.GetString(bytesDecrypted);
                    return result;
                }
                catch (Exception ex)
                {
                    throw new ArgumentException("Can not decrypt text with the public key. Check the publick key. Message /" + ex.Message + "/");
                }
            }
            else
            {
                throw new Exception("can not decrypt.3");
            }
        }

        /// <summary>
        /// Byte-level AES-256 in CBC mode, the bottom layer of the Encrypt chain. Key and IV come
        /// from the hashed password and fixed salt with 1000 iterations, so equal inputs always
        /// produce equal output.
        /// </summary>
        private static byte[] Encrypt(byte[] bytesToBeEncrypted, byte[] passwordBytes, params int[] chceksums)
        {
            byte[] encryptedBytes = null;

            if (chceksums.Length == 6 &&
              chceksums[0] == 135748 &&
              chceksums[1] == 1748 &&
              chceksums[2] == 28448 &&
              chceksums[3] == 138578 &&
              chceksums[4] == 1444874 &&
              chceksums[5] == 955785)
            { // The salt bytes must be at least 8 bytes.


                byte[] saltBytes = Encoding.UTF8.GetBytes("<SALT_PLACEHOLDER>");

                using (MemoryStream ms = new MemoryStream())
                {
                    using (RijndaelManaged AES = new RijndaelManaged())
                    {

                        // Uses the byte-array password overload with an explicit 1000 iterations,
                        // separate from the derivation in EncryptString.
                        Rfc2898DeriveBytes key = new Rfc2898DeriveBytes(passwordBytes, saltBytes, 1000);

                        AES.KeySize = 256;
                        AES.BlockSize = 128;
                        // KeySize / 8 = 32 bytes for the key, then BlockSize / 8 = 16 bytes for
                        // the IV, taken in that order from one derivation stream; Decrypt must
                        // read them in the same order.
                        AES.Key = key.GetBytes(AES.KeySize / 8);
                        AES.IV = key.GetBytes(AES.BlockSize / 8);

                        AES.Mode = CipherMode.CBC;

                        using (var cs = new CryptoStream(ms, AES.CreateEncryptor(), CryptoStreamMode.Write))
                        {
                            cs.Write(bytesToBeEncrypted, 0, bytesToBeEncrypted.Length);
                            // Closing flushes the final padded block into ms before ToArray reads
                            // it.
                            cs.Close();
                        }

                        encryptedBytes = ms.ToArray();
                    }
                }
            }
            else
            {
                throw new Exception("encryptedBytes");
            }

            return encryptedBytes;
        }

        /// <summary>
        /// Byte-level counterpart of the private Encrypt with identical salt, iterations, sizes,
        /// mode and key-then-IV order; a mismatched password normally fails the padding check when
        /// the stream closes and throws CryptographicException.
        /// </summary>
        private static byte[] Decrypt(byte[] bytesToBeDecrypted, byte[] passwordBytes, params int[] chceksums)
        {
            byte[] decryptedBytes = null;

            if (chceksums.Length == 6 &&
              chceksums[0] == 135748 &&
              chceksums[1] == 1748 &&
              chceksums[2] == 28448 &&
              chceksums[3] == 138578 &&
              chceksums[4] == 1444874 &&
              chceksums[5] == 955785)
            {    // The salt bytes must be at least 8 bytes.


                byte[] saltBytes = Encoding.UTF8.GetBytes("<SALT_PLACEHOLDER>");

                using (MemoryStream ms = new MemoryStream())
                {
                    using (RijndaelManaged AES = new RijndaelManaged())
                    {

                        Rfc2898DeriveBytes key = new Rfc2898DeriveBytes(passwordBytes, saltBytes, 1000);

                        AES.KeySize = 256;
                        AES.BlockSize = 128;
                        AES.Key = key.GetBytes(AES.KeySize / 8);
                        AES.IV = key.GetBytes(AES.BlockSize / 8);

                        AES.Mode = CipherMode.CBC;

                        using (var cs = new CryptoStream(ms, AES.CreateDecryptor(), CryptoStreamMode.Write))
                        {
                            cs.Write(bytesToBeDecrypted, 0, bytesToBeDecrypted.Length);
                            // Closing here is where the padding of the last block is checked and
                            // stripped.
                            cs.Close();
                        }
                        decryptedBytes = ms.ToArray();
                    }
                }
            }
            else
            {
                throw new Exception("decryptedBytes");
            }
            return decryptedBytes;
        }

        /// <summary>
        /// Parses a date string under the invariant culture, independent of the machine's regional
        /// settings; a FormatException is rethrown with the offending value quoted.
        /// Convert.ToDateTime returns DateTime.MinValue for null rather than throwing.
        /// </summary>
        public static DateTime ConvertToDateTime(string value)
        {
            try
            {
                return System.Convert.ToDateTime(value, System.Globalization.CultureInfo.InvariantCulture);
            }
            catch (FormatException exception)
            {
                throw new FormatException("/" + value + "/ is not in the proper format. Can not convert to DateTime. /" + exception.Message + "/");
            }
        }


        #endregion


        /// <summary>
        /// Joins seven licence fields with '_' in a fixed order, encrypts them under the licence
        /// prefix plus publicKey, and appends publicKey in clear text. Decryption takes the last
        /// three characters as the key, so only a three-character publicKey round-trips. Encryption
        /// failure returns null.
        /// </summary>
        public static string EncryptLicenceKey(Models.LicenceKey licenceKey, string publicKey, params int[] chceksums)
        {

            string result = string.Empty;

            if (chceksums.Length == 6 &&
            chceksums[0] == 135748 &&
            chceksums[1] == 1748 &&
            chceksums[2] == 28448 &&
            chceksums[3] == 138578 &&
            chceksums[4] == 1444874 &&
            chceksums[5] == 955785)
            {
                try
                {
                    // Field order here defines the positions DecryptLicenceKeyToObject parses:
                    // ticks, allowed users, type, user count, team count, database fingerprint,
                    // company.
                    result = StringOperationHelper.Encrypt($"{licenceKey.LicenceFinishDateTicks}_{licenceKey.UsersAllowedToUseCount}_{licenceKey.LicenceType}_{licenceKey.CurrenUserCountInDatabase}_{licenceKey.CurrentTeamCountInDatabase}_{licenceKey.FingerPrintOfDatabase}_{licenceKey.LicenceGrantedForCompany}", PRIVATE_KEY_FOR_LICENCE + publicKey, 135748, 1748, 28448, 138578, 1444874, 955785);
                }
                catch (Exception ex)
                {
                    return null;
                }

                // The clear-text suffix is what lets the decrypt side rebuild the passphrase
                // without being told the key.
                return result + publicKey;
            }
            else
            {
                throw new Exception("Can not encrypt licence");
            }

        }
        /// <summary>
        /// Splits off the trailing three characters as the public key, decrypts the rest under the
        /// licence prefix plus that key, and returns the raw underscore-joined text, or null if
        /// decryption fails.
        /// </summary>
        public static string DecryptLicenceKey(string encryptedLicenceKey, params int[] chceksums)
        {
            string result = string.Empty;

            if (chceksums.Length == 6 &&
            chceksums[0] == 135748 &&
            chceksums[1] == 1748 &&
            chceksums[2] == 28448 &&
            chceksums[3] == 138578 &&
            chceksums[4] == 1444874 &&
            chceksums[5] == 955785)
            {
                // Runs outside the try, so a null token or one shorter than three characters
                // throws to the caller instead of returning null.
                string publicKey = encryptedLicenceKey.Substring(encryptedLicenceKey.Length - 3, 3);

                encryptedLicenceKey = encryptedLicenceKey.Remove(encryptedLicenceKey.Length - 3);

                try
                {
                    result = StringOperationHelper.Decrypt(encryptedLicenceKey, PRIVATE_KEY_FOR_LICENCE + publicKey, 135748, 1748, 28448, 138578, 1444874, 955785);

                }
                catch (Exception ex)
                {
                    return null;
                }


                return result;
            }
            else
            {
                throw new Exception("Can not decrypt licence");
            }

        }
        /// <summary>
        /// Decrypts a licence token like DecryptLicenceKey, then rebuilds a LicenceKey from the
        /// first six parts as long values and the seventh as a string. Fewer than seven parts, a
        /// non-numeric field or a decryption failure returns null.
        /// </summary>
        public static Models.LicenceKey DecryptLicenceKeyToObject(string encryptedLicenceKey, params int[] chceksums)
        {

            if (chceksums.Length == 6 &&
            chceksums[0] == 135748 &&
            chceksums[1] == 1748 &&
            chceksums[2] == 28448 &&
            chceksums[3] == 138578 &&
            chceksums[4] == 1444874 &&
            chceksums[5] == 955785)
            {
                string result = string.Empty;

                Models.LicenceKey licenceKey = null;

                string publicKey = encryptedLicenceKey.Substring(encryptedLicenceKey.Length - 3, 3);

                encryptedLicenceKey = encryptedLicenceKey.Remove(encryptedLicenceKey.Length - 3);

                try
                {
                    result = StringOperationHelper.Decrypt(encryptedLicenceKey, PRIVATE_KEY_FOR_LICENCE + publicKey, 135748, 1748, 28448, 138578, 1444874, 955785);

                    // Parts after the seventh are ignored, so only text before the first
                    // underscore in the last field survives.
                    string[] fingerPrints = result.Split('_');
                    if (fingerPrints.Length < 7)
                    {
                        return null;
                    }

                    // The six numeric positions must parse as long; any that does not throws
                    // FormatException, which the catch turns into null.
                    licenceKey = new Models.LicenceKey(long.Parse(fingerPrints[0]), long.Parse(fingerPrints[1]), long.Parse(fingerPrints[2]), long.Parse(fingerPrints[3]), long.Parse(fingerPrints[4]), long.Parse(fingerPrints[5]), fingerPrints[6].ToString());
                }
                catch (Exception ex)
                {
                    return null;
                }

                return licenceKey;
            }
            else
            {
                throw new Exception("Can not decrypt licence key to object");
            }

        }
        /// <summary>
        /// Same scheme as EncryptLicenceKey with six fields and no team count; the result is the
        /// encrypted text plus publicKey in clear, or null if encryption fails.
        /// </summary>
        public static string EncryptFingerPrint(Models.FingerPrint fingerPrint, string publicKey, params int[] chceksums)
        {
            if (chceksums.Length == 6 &&
            chceksums[0] == 135748 &&
            chceksums[1] == 1748 &&
            chceksums[2] == 28448 &&
            chceksums[3] == 138578 &&
            chceksums[4] == 1444874 &&
            chceksums[5] == 955785)
            {
                string result = string.Empty;

                try
                {
                    // Field order defines the positions DecryptFingerPrint reads: ticks, allowed
                    // users, type, user count, database fingerprint, company.
                    result = StringOperationHelper.Encrypt($"{fingerPrint.LicenceFinishDateTicks}_{fingerPrint.UsersAllowedToUseCount}_{fingerPrint.LicenceType}_{fingerPrint.CurrenUserCountInDatabase}_{fingerPrint.FingerPrintOfDatabase}_{fingerPrint.LicenceGrantedForCompany}", PRIVATE_KEY_FOR_LICENCE + publicKey, 135748, 1748, 28448, 138578, 1444874, 955785);

                }
                catch (Exception ex)
                {
                    return null;
                }

                return result + publicKey;
            }
            else
            {
                throw new Exception("Can not encrypt finger print");
            }

        }


        /// <summary>
        /// Decrypts a fingerprint token after stripping its three-character key suffix and rebuilds
        /// a FingerPrint from five long values and a string. Fewer than six parts, a non-numeric
        /// field or a decryption failure returns null; a token shorter than three characters throws
        /// before the try.
        /// </summary>
        public static Models.FingerPrint DecryptFingerPrint(string encryptedFingerPrint, params int[] chceksums)
        {
            if (chceksums.Length == 6 &&
            chceksums[0] == 135748 &&
            chceksums[1] == 1748 &&
            chceksums[2] == 28448 &&
            chceksums[3] == 138578 &&
            chceksums[4] == 1444874 &&
            chceksums[5] == 955785)
            {
                Models.FingerPrint fingerPrint = null;
                string result = string.Empty;

                string publicKey = encryptedFingerPrint.Substring(encryptedFingerPrint.Length - 3, 3);

                encryptedFingerPrint = encryptedFingerPrint.Remove(encryptedFingerPrint.Length - 3);

                try
                {
                    result = StringOperationHelper.Decrypt(encryptedFingerPrint, PRIVATE_KEY_FOR_LICENCE + publicKey, 135748, 1748, 28448, 138578, 1444874, 955785);

                    string[] fingerPrints = result.Split('_');
                    if (fingerPrints.Length < 6)
                    {
                        return null;
                    }

                    fingerPrint = new Models.FingerPrint(long.Parse(fingerPrints[0]), long.Parse(fingerPrints[1]), long.Parse(fingerPrints[2]), long.Parse(fingerPrints[3]), long.Parse(fingerPrints[4]), fingerPrints[5].ToString());
                }
                catch (Exception ex)
                {
                    return null;
                }

                return fingerPrint;
            }
            else
            {
                throw new Exception("Can not decrypt finger print");
            }

        }

        /// <summary>
        /// Expresses an absolute path relative to the application base directory in URI form: with
        /// base C:\App\ and path C:\App\data\x.xml the result is "data/x.xml". Separators become
        /// '/', characters such as spaces are percent-escaped, and a relative input makes new Uri
        /// throw UriFormatException.
        /// </summary>
        public static string GetRelativePath(string absolutePath)
        {
            Uri absoluteUri = new Uri(absolutePath);

            Uri rootUri = new Uri(AppDomain.CurrentDomain.BaseDirectory);

            Uri relativeUri = rootUri.MakeRelativeUri(absoluteUri);
            return relativeUri.ToString();
        }

        public static bool ParseVersion(string versionString)
        {
            try
            {
                Version result = Version.Parse(versionString);
                return true;
            }
            catch (ArgumentNullException)
            {
                return false;
            }

            catch (ArgumentOutOfRangeException)
            {
                return false;
            }
            catch (ArgumentException)
            {
                return false;
            }

            catch (FormatException)
            {
                return false;
            }

            catch (OverflowException)
            {
                return false;
            }
        }




        /// <summary>
        /// Deserializes a T straight from a file stream with strict checking: handlers for unknown
        /// nodes and attributes throw, so an element or attribute T does not map aborts the read.
        /// An empty file name throws at once; failures during deserialization are rethrown with the
        /// type name and file path in the message.
        /// </summary>
        public static T DeserializeUseStreaming<T>(string fileName)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                throw new Exception("Deserialization of the type " + typeof(T).FullName + "  failed. The name of the configuration file name is empty.");
            }

            XmlSerializer calendarEntriesSerializer = new XmlSerializer(typeof(T));

            // Without these handlers XmlSerializer silently skips unmapped elements and
            // attributes.
            calendarEntriesSerializer.UnknownNode += new XmlNodeEventHandler(SerializerUnknownNode<T>);
            calendarEntriesSerializer.UnknownAttribute += new XmlAttributeEventHandler(SerializerUnknownAttribute<T>);

            // Opened before the try, so a missing file throws FileNotFoundException directly
            // rather than the wrapped message below.
            FileStream reader = new FileStream(fileName, FileMode.Open);
            T DeserializeUseStreaming;
            try
            {
                DeserializeUseStreaming = (T)calendarEntriesSerializer.Deserialize(reader);
            }
            catch (Exception exception)
            {
                // The reported path joins the executing assembly's directory with fileName, which
                // only points at the real file when fileName is relative to that directory.
                throw new Exception("Deserialization of the type " + typeof(T).FullName + "  failed. Error mesage: /" + exception.Message + "/. Check the file: / " + Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "/" + fileName + "/");
            }
            finally
            {
                reader.Dispose();
                reader.Close();
            }
            reader.Close();
            return DeserializeUseStreaming;
        }
      
  /// <summary>
  /// Raised by XmlSerializer for an unmapped element; T only feeds the type name into the message.
  /// </summary>
  private static void SerializerUnknownNode<T>(object sender, XmlNodeEventArgs e)
        {
            throw new Exception("Deserialization of the type " + typeof(T).FullName + "  failed. Unknown Node:  " + e.Name + " :   " + e.Text);
        }

        /// <summary>
        /// Raised for an unmapped attribute; throwing here stops deserialization at the first one
        /// found.
        /// </summary>
        private static void SerializerUnknownAttribute<T>(object sender, XmlAttributeEventArgs e)
        {
            XmlAttribute attr = e.Attr;
            throw new Exception("Deserialization of the type " + typeof(T).FullName + "  failed. Unknown attribute:  " + attr.Name + " :   " + attr.Value);
        }








        /// <summary>
        /// Writes a T as XML to a file, creating or overwriting it, with optional suppression of
        /// the default namespace declarations. A null object or empty file name throws before
        /// anything is opened; serialization failures are rethrown with the type name and file name
        /// in the message.
        /// </summary>
        public static void SerializeUseStreaming<T>(this T configuration, string fileName, bool useNamespaces = true)
        {
            if (configuration == null)
            {
                throw new Exception("Serialization of the type " + typeof(T).FullName + " failed. The application configuration is null.");
            }
            if (string.IsNullOrEmpty(fileName))
            {
                throw new Exception("Serialization of the type " + typeof(T).FullName + "  failed. The name of the configuration file name is empty.");
            }

            XmlSerializer calendarEntriesSerializer = new XmlSerializer(typeof(T));

            // StreamWriter truncates an existing file on open, so a failure during serialization
            // can leave a partial file behind.
            TextWriter writer = new StreamWriter(fileName);
            try
            {
                if (useNamespaces)
                {
                    XmlSerializerNamespaces namespaces = new XmlSerializerNamespaces();
                    namespaces.Add("", "");

                    calendarEntriesSerializer.Serialize(writer, configuration, namespaces);
                }
                else
                    calendarEntriesSerializer.Serialize(writer, configuration);
            }
            catch (Exception exception)
            {
                throw new Exception("Serialization of the type " + typeof(T).FullName + "  failed. Error mesage: /" + exception.Message + "/. Check the file name: /" + fileName + "/");
            }
            finally
            {
                writer.Dispose();
                writer.Close();
            }
            writer.Close();
        }
        /// <summary>
        /// Nested helper for showing byte counts with a binary unit suffix.
        /// </summary>
        public static class FileSizeFormatter
        {
            // Load all suffixes in an array  
            static readonly string[] suffixes =
            { "Bytes", "KB", "MB", "GB", "TB", "PB" };
            /// <summary>
            /// Divides by 1024 until one more step would round below 1, then prints one decimal
            /// place followed by the suffix with no space: 1536 gives "1.5KB" and 600 gives
            /// "0.6KB".
            /// </summary>
            public static string FormatSize(Int64 bytes)
            {
                int counter = 0;
                decimal number = (decimal)bytes;
                // Math.Round on decimal rounds half to even, so 512 bytes (0.5) stays "512.0Bytes"
                // while 513 bytes moves up to "0.5KB". Negative values never enter the loop.
                while (Math.Round(number / 1024) >= 1)
                {
                    number = number / 1024;
                    counter++;
                }
                // Only six suffixes exist, so a count large enough to push counter to 6 makes this
                // lookup throw IndexOutOfRangeException; "n1" uses the current culture's
                // separators.
                return string.Format("{0:n1}{1}", number, suffixes[counter]);
            }
        }
    }
}
