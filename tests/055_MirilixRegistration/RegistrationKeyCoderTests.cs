using System;
using System.Reflection;
using Mirilix.Registration;
using Xunit;

namespace Mirilix.Tests.Registration
{
    // The key coder of Mirilix.Registration is internal; it is reached by reflection.
    // Every input here is made up and is NOT a valid key: the tests check that such input is refused.
    public class RegistrationKeyCoderTests
    {
        private static readonly Assembly Reg = typeof(ProductCodeEnum).Assembly;

        private static object New(string name)
        {
            return Internals.New(Reg, "Mirilix.Registration.KeyCoder." + name);
        }


        [Fact]
        public void Product_key_text_is_refused_when_malformed_or_its_seed_check_fails()
        {
            object key = New("ProductKey");
            Assert.False((bool)Internals.Call(key, "Load", "12345-67"));
            Assert.False((bool)Internals.Call(key, "Load", "00000-0000000"));   // seed 0 does not carry check byte 0
        }

        [Fact]
        public void Product_key_validation_refuses_bad_dates_and_other_product_codes()
        {
            object key = New("ProductKey");
            object[] args = { ProductCodeEnum.Pro, (ushort)21, (ushort)0, "123456", true };
            Assert.False((bool)Internals.Call(key, "Validate", args));               // date of six digits
            args[3] = "1234567";
            Assert.False((bool)Internals.Call(key, "Validate", args));               // code does not match Pro/21
            Assert.True((bool)args[4]);                                     // and the caller may try other codes
            args[3] = "12x4567";
            Assert.Throws<FormatException>(() => Internals.Call(key, "Validate", args));
        }

        [Fact]
        public void Computer_key_is_refused_when_malformed_or_its_checksum_fails()
        {
            object ck = New("ComputerKey");
            Assert.False((bool)Internals.Call(ck, "IsValid", "0000000-0000000"));
            Assert.False((bool)Internals.Call(ck, "IsValid", "0000000-0000000-0000000"));
        }

        [Fact]
        public void Computer_id_text_reads_back_and_wrong_length_is_refused()
        {
            object id = New("ComputerID");
            Assert.False((bool)Internals.Call(id, "FromString", "1230000-456000"));
            Assert.True((bool)Internals.Call(id, "FromString", "1230000-4560000"));
            Assert.Equal("1230000-4560000", (string)Internals.Call(id, "GetDashedString"));
        }
    }
}
