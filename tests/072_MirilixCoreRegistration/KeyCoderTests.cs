using System;
using System.Reflection;
using Mirilix.Core.Registration;
using Xunit;

namespace Mirilix.Tests.CoreRegistration
{
    // The key coder classes are internal to Mirilix.Core.Registration; they are reached by reflection.
    // Every input here is made up and is NOT a valid key: the tests check that such input is refused.
    public class KeyCoderTests
    {
        private static readonly Assembly Reg = typeof(Mirilix.Core.Registration.Cryptography.MS_AES).Assembly;

        private static object New(string name)
        {
            return Internals.New(Reg, "Mirilix.Core.Registration.KeyCoder." + name);
        }


        [Fact]
        public void ProductKey_refuses_wrong_length_and_bad_header_checksum()
        {
            object key = New("ProductKey");
            Assert.False((bool)Internals.Call(key, "Set", "ABCDE-FG"));          // too short
            Assert.False((bool)Internals.Call(key, "Set", "ABCDE-FGHJKLMN"));    // one too long
            // 13 characters, but the first group decodes to 0 and its check byte (0) is not (0 >> 4) ^ 0xFFFF
            Assert.False((bool)Internals.Call(key, "Set", "00000-0000000"));
        }

        [Fact]
        public void ProductKey_check_refuses_serials_that_are_not_seven_digits()
        {
            object key = New("ProductKey");
            object[] args = { ProductCodeEnum.Pro, (ushort)21, (ushort)0, "123456", false };
            Assert.False((bool)Internals.Call(key, "Check", args));
            args[4] = false; args[3] = "10000000";
            Assert.False((bool)Internals.Call(key, "Check", args));
            Assert.Equal(-1, (int)Internals.Call(key, "GetCode", 2100, "999999"));
            // a serial that is not a number is not taken: the conversion throws
            args[3] = "12AB567";
            Assert.Throws<FormatException>(() => Internals.Call(key, "Check", args));
        }

        [Fact]
        public void ComputerKey_refuses_malformed_keys_and_keys_of_another_computer()
        {
            object ck = New("ComputerKey");
            Assert.False((bool)Internals.Call(ck, "Set", "0000000-0000000"));            // wrong length
            Assert.False((bool)Internals.Call(ck, "Set", "0000000-0000000-0000000"));    // checksum does not hold

            object id = New("ComputerID");
            Assert.True((bool)Internals.Call(id, "Set", "1230000-4560000"));
            Assert.False((bool)Internals.Call(ck, "Check", id));                          // key does not belong to this id
        }

        [Fact]
        public void ComputerID_reads_back_the_id_it_was_given_and_refuses_wrong_length()
        {
            object id = New("ComputerID");
            Assert.False((bool)Internals.Call(id, "Set", "1230000-456000"));
            Assert.True((bool)Internals.Call(id, "Set", "1230000-4560000"));
            Assert.Equal("1230000-4560000", (string)Internals.Call(id, "Get"));
        }
    }
}
