using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Globalization;
using System.Linq;
using System.Threading;
using Mirilix.Studio.API.Model;
using Xunit;

namespace Mirilix.Tests.StudioAPIModel
{
    public class StudioApiModelTests
    {
        [Fact]
        public void RestStringEncodingRoundTripsUtf8AndLeavesPlainTextAlone()
        {
            // The plain Base64 of this text holds both '+' and '/'; both must be swapped out.
            string text = "Plan ??> ~~~ Ébauche 東京";
            string encoded = RestStringEncoding.RestStringEncode(text);
            Assert.StartsWith("$", encoded);
            Assert.DoesNotContain("+", encoded);
            Assert.DoesNotContain("/", encoded);
            Assert.Equal(text, RestStringEncoding.RestStringDecode(encoded));

            Assert.Equal("plain name", RestStringEncoding.RestStringDecode("plain name"));
            Assert.Equal("$", RestStringEncoding.RestStringEncode(""));
            Assert.Throws<FormatException>(() => RestStringEncoding.RestStringDecode("$not*base64"));
        }

        [Fact]
        public void TransferProgressReportsFractionAndReadableSizes()
        {
            var saved = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            try
            {
                var e = new TransferEventArgs(512, 1536, 3145728);
                Assert.Equal(1536.0 / 3145728, e.Percent(), 10);
                Assert.Equal("1.50 KB of 3.00 MB", e.Message());

                // A size equal to a unit stays in the smaller unit; nothing expected gives 0.
                var edge = new TransferEventArgs(0, 1024, 0);
                Assert.Equal(0, edge.Percent());
                Assert.Equal("1024 bytes of 0 bytes", edge.Message());
                Assert.Equal("2.00 GB", new BytePrinter().Print(2L * 1073741824L));
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = saved;
            }
        }

        [Fact]
        public void AccountAndPasswordRequestsFollowTheirValidationRules()
        {
            var ok = new AccountCreateDto { UserName = "a@b.c", DefaultName = "A", Password = "secret1" };
            Assert.Empty(Validate(ok));

            var shortPw = new AccountCreateDto { UserName = "a@b.c", DefaultName = "A", Password = "abc" };
            var r = Validate(shortPw).Single();
            Assert.Equal("The Password must be at least 6 characters long.", r.ErrorMessage);
            Assert.Equal("Password", r.MemberNames.Single());

            var change = new ChangePasswordDto { UserName = "a@b.c", NewPassword = new string('x', 101) };
            var errs = Validate(change);
            Assert.Equal(new[] { "NewPassword", "OldPassword" }, errs.Select(x => x.MemberNames.Single()).OrderBy(x => x));
            Assert.Contains(errs, x => x.ErrorMessage == "The New password must be at least 6 characters long.");
            Assert.Contains(errs, x => x.ErrorMessage.Contains("Current password"));
        }

        private static List<ValidationResult> Validate(object dto)
        {
            var results = new List<ValidationResult>();
            Validator.TryValidateObject(dto, new ValidationContext(dto), results, true);
            return results;
        }
    }
}
