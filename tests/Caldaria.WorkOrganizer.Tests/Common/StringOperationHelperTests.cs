/*
 * Checks that the chat, file-name and database-path encryptions each give back their input. It
 * also checks that bad input is refused: wrong checksums throw, text the helper did not produce
 * throws or yields an empty string, and null encrypts to an empty string.
 */
using System;
using Caldaria.WorkOrganizer.CommonLayout.Helpers;
using Xunit;

namespace Caldaria.WorkOrganizer.Tests.Common
{
    /// <summary>
    /// The helper's keys are hidden, so only round trips are checked; nothing is decoded.
    /// </summary>
    public class StringOperationHelperTests
    {
        /// <summary>
        /// The same six values go to both sides of the path round trip.
        /// </summary>
        private static readonly int[] Checksums = { 135748, 1748, 28448, 138578, 1444874, 955785 };

        [Fact]
        public void ChatTextAndFileNameComeBackAfterEncryption()
        {
            var encrypted = StringOperationHelper.EncryptChatString("Hello team, ünïcödé");
            Assert.NotEqual("Hello team, ünïcödé", encrypted);
            Assert.Equal("Hello team, ünïcödé", StringOperationHelper.DecryptChatString(encrypted));

            var fileName = "report 2026/12?.pdf".EncryptChatFileName();
            // /, + and = can appear in standard Base64 output, and the encrypted file name is
            // expected to contain none of them.
            Assert.DoesNotContain("/", fileName);
            Assert.DoesNotContain("+", fileName);
            Assert.DoesNotContain("=", fileName);
            Assert.Equal("report 2026/12?.pdf", fileName.DecryptChatFileName());
        }

        [Fact]
        public void PathToDatabaseComesBackAfterEncryption()
        {
            var encrypted = StringOperationHelper.EncryptPathToDatabase(@"C:\Data\WorkOrganizer.db", Checksums);
            Assert.NotEqual(@"C:\Data\WorkOrganizer.db", encrypted);
            Assert.Equal(@"C:\Data\WorkOrganizer.db", StringOperationHelper.DecryptPathToDatabase(encrypted, Checksums));
        }

        [Fact]
        public void WrongChecksumsAndBrokenTextAreRefused()
        {
            // The six checksums are passed as separate zero arguments, and the exception message
            // is matched exactly.
            var exception = Assert.Throws<Exception>(() => StringOperationHelper.EncryptPathToDatabase("db.sqlite", 0, 0, 0, 0, 0, 0));
            Assert.Equal("can not encrypt.1", exception.Message);
            Assert.Throws<ArgumentException>(() => StringOperationHelper.DecryptWithDefaultPublicKey("bm90IGVuY3J5cHRlZA==", Checksums));
            Assert.Equal("", StringOperationHelper.DecryptString("not base64!"));
            Assert.Equal("", StringOperationHelper.EncryptString(null));
        }
    }
}
