/*
 * Checks a set of SDK helpers one by one: a property-driven list comparer, a bridge that exposes
 * dynamic properties through TypeDescriptor, e-mail validation, the machine's MAC address and XTea
 * encryption. It also covers a web client with a redirect allow-list and some internal string,
 * file and object utilities. The internal utilities are reached by reflection through Call, which
 * looks them up by full type name in the assembly that defines Commons. Person is the sample type
 * for sorting and member copying, and it mixes a property, a field, a nullable date and a
 * constant.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using Braranex.DeployingKit.SupportLibrary.InternalSDK.Net;
using Braranex.SDK.Collections;
using Braranex.SDK.Dynamic.Model;
using Braranex.SDK.Security;
using Braranex.SDK.SystemInformations;
using Braranex.SDK.Validators;
using Xunit;

namespace Braranex.Tests.SDK
{
    public class CommonsTests
    {
        public class Person
        {
            public string Name { get; set; }
            public int Age;
            public DateTime? Born { get; set; }
            public const string Kind = "person";
        }

        /// <summary>Calls a static method of the library's internal utilities.</summary>
        private static object Call(string typeName, string method, Type[] types, params object[] args)
        {
            // GetMethod needs the exact parameter types to pick the right overload. A wrong type
            // or method name gives null and fails here with a NullReferenceException. Invoke gets
            // null as the instance because the targets are static, and results come back boxed as
            // object.
            return typeof(Commons).Assembly.GetType(typeName).GetMethod(method, types).Invoke(null, args);
        }

        [Fact]
        public void PropertyComparer_SortsByEachPropertyInItsDirection()
        {
            var people = new List<Person> { new Person { Name = "Bob", Age = 30 }, new Person { Name = "Ann", Age = 30 }, new Person { Name = "Cy", Age = 40 }, new Person { Name = null, Age = 30 } };
            // Sort keys apply in list order: Age descending first, then Name ascending to break
            // ties.
            people.Sort(new PropertyComparer<Person>(new List<PropertyCompareInfo> {
                new PropertyCompareInfo("Age", ListSortDirection.Descending), new PropertyCompareInfo("Name", ListSortDirection.Ascending) }));

            // Traced through the keys, Cy (40) comes first, then the three aged 30 sort by name
            // with null before Ann and Bob.
            Assert.Equal(new[] { "Cy", null, "Ann", "Bob" }, people.Select(p => p.Name));
            // An unknown property name makes the comparer throw, and List.Sort wraps exceptions
            // from a comparer in InvalidOperationException.
            Assert.Throws<InvalidOperationException>(() => people.Sort(new PropertyComparer<Person>(new List<PropertyCompareInfo> { new PropertyCompareInfo("Missing", ListSortDirection.Ascending) })));
        }

        [Fact]
        public void PropertyComparer_SortsNullDatesBeforeTheOthers()
        {
            var people = new List<Person> { new Person { Name = "Bob", Born = new DateTime(1990, 1, 1) }, new Person { Name = "Ann" }, new Person { Name = "Cy", Born = new DateTime(1980, 1, 1) } };
            people.Sort(new PropertyComparer<Person>(new List<PropertyCompareInfo> { new PropertyCompareInfo("Born", ListSortDirection.Ascending) }));

            // Ann has no birth date and sorts first, then Cy (1980) comes before Bob (1990).
            Assert.Equal(new[] { "Ann", "Cy", "Bob" }, people.Select(p => p.Name));
        }

        [Fact]
        public void EntityBridge_ExposesItsDynamicPropertiesThroughItsTypeDescriptor()
        {
            string name = "first";
            using (var entity = new EntityBridge())
            {
                // The invoker reads and writes the local variable, so the descriptor's property
                // works on that variable and not on a field of the bridge.
                entity["Name"] = new GetSetInvoker(typeof(string), () => name, v => name = (string)v);
                var property = TypeDescriptor.GetProperties(entity)["Name"];

                Assert.Equal("first", property.GetValue(entity));
                // The setter goes through the invoker, which updates name.
                property.SetValue(entity, "second");
                Assert.Equal("second", name);
                // An unknown key reads as null, while an empty key is refused on assignment.
                Assert.Null(entity["Missing"]);
                Assert.Throws<ArgumentNullException>(() => entity[""] = new GetSetInvoker(null, () => 1, null));
            }
        }

        [Theory]
        [InlineData("someone@example.com", true)]
        [InlineData("first.last+tag@mail.example.org", true)]
        [InlineData("no-at-sign.example.com", false)]
        [InlineData("someone@", false)]
        [InlineData("write to someone@example.com today", false)]
        [InlineData("<someone@example.com>", false)]
        [InlineData("", false)]
        [InlineData(null, false)]
        public void IsValidEmailAddress_TellsGoodAddressesFromBad(string address, bool valid)
        {
            // Only a bare address is valid. Surrounding text or angle brackets fail, and empty or
            // null input gives false instead of throwing.
            Assert.Equal(valid, Commons.IsValidEmailAddress(address));
        }

        [Fact]
        public void GetMACAddress_GivesThisMachinesAddress()
        {
            // Physical addresses print as hex digits without separators. Interfaces with no
            // address, which give an empty string, are left out.
            var addresses = NetworkInterface.GetAllNetworkInterfaces().Select(n => n.GetPhysicalAddress().ToString()).Where(a => a != "").ToList();
            Assert.Contains(Machine.GetMACAddress(), addresses);
        }

        [Fact]
        public void XTeaEncryption_IsTheSameForTheSameInputAndKeyAndDiffersForAnotherKey()
        {
            var encryptor = EncryptorFactory.CreateEncryptor(EncryptionTypes.XTea);
            var first = encryptor.Encrypt("user name", "KEY_ONE");

            // A new encryptor gives the same text, so the result depends only on the input and the
            // key.
            Assert.Equal(first, EncryptorFactory.CreateEncryptor(EncryptionTypes.XTea).Encrypt("user name", "KEY_ONE"));
            Assert.NotEqual(first, encryptor.Encrypt("user name", "KEY_TWO"));
            Assert.NotEqual(first, encryptor.Encrypt("user namf", "KEY_ONE"));
            Assert.DoesNotContain("user", first);
            // The base64 text decodes to 16 bytes for the 9-character input, which is two of
            // XTEA's 8-byte blocks.
            Assert.Equal(16, Convert.FromBase64String(first).Length);
        }

        [Fact]
        public void AdvancedWebClient_RefusesARedirectToAnUnlistedAddressWithNoContentTypeSet()
        {
            using (var dir = new TempDir())
            using (var server = new LocalHttpServer(dir.Path, 50331, context =>
            {
                // Only /redirect is handled here, and its redirect points to a path that is not
                // among the addresses passed to the client.
                if (context.Request.Url.AbsolutePath != "/redirect") { return false; }
                context.Response.Redirect("http://localhost:50331/other");
                return true;
            }))
            using (var client = new AdvancedWebClient(5000, null, new[] { server.Url + "redirect" }))
            {
                // The redirect target is created in the folder given to the server, so the
                // expected WebException comes from following the redirect and not from a missing
                // file.
                dir.Write("other", "x");
                Assert.Throws<WebException>(() => client.DownloadString(server.Url + "redirect"));
            }
        }

        [Fact]
        public void FilesUtils_CopyToTellsACopyWithNoAttributesToApplyDone()
        {
            using (var dir = new TempDir())
            {
                var source = dir.Write("a.txt", "data");
                Directory.CreateDirectory(dir.Combine("dest"));

                // With true as the third argument, the call returns true once the file is copied
                // into the existing destination folder under its own name.
                Assert.True((bool)Call("Braranex.SDK.CommonsUtils.FilesUtils", "CopyTo", new[] { typeof(string), typeof(string), typeof(bool) }, source, dir.Combine("dest"), true));
                Assert.Equal("data", File.ReadAllText(dir.Combine("dest", "a.txt")));
            }
        }

        [Theory]
        [InlineData("1,5", true)]
        [InlineData("-+5", false)]
        public void IsNumericInRange_ReadsEitherSeparatorAndTellsANonNumberOutOfRange(string value, bool inRange)
        {
            // A comma reads as a decimal separator, so "1,5" is 1.5 and lies between 1 and 2.
            // "-+5" is not a number and is reported as out of range.
            Assert.Equal(inRange, Call("Braranex.SDK.StringExtensions", "IsNumericInRange", new[] { typeof(string), typeof(double), typeof(double) }, value, 1.0, 2.0));
        }

        [Fact]
        public void IsIntegerInRange_TellsDigitsBeyondInt32OutOfRange()
        {
            // Eleven digits exceed Int32.MaxValue (2147483647), and the check gives false instead
            // of an overflow exception.
            Assert.Equal(false, Call("Braranex.SDK.StringExtensions", "IsIntegerInRange", new[] { typeof(string), typeof(int), typeof(int) }, "99999999999", 0, 10));
        }

        [Fact]
        public void ObjectsUtils_CopyMembersLeavesConstantsAlone()
        {
            var copy = new Person();
            // The constant Kind cannot be assigned and must be passed over, while the Name
            // property and the Age field are copied.
            Call("Braranex.SDK.CommonsUtils.ObjectsUtils", "CopyMembers", new[] { typeof(object), typeof(object), typeof(Type) }, new Person { Name = "Ann", Age = 30 }, copy, typeof(Person));

            Assert.Equal("Ann", copy.Name);
            Assert.Equal(30, copy.Age);
        }
    }
}
