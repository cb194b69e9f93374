using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net.NetworkInformation;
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
        }

        [Fact]
        public void PropertyComparer_SortsByEachPropertyInItsDirection()
        {
            var people = new List<Person> { new Person { Name = "Bob", Age = 30 }, new Person { Name = "Ann", Age = 30 }, new Person { Name = "Cy", Age = 40 }, new Person { Name = null, Age = 30 } };
            people.Sort(new PropertyComparer<Person>(new List<PropertyCompareInfo> {
                new PropertyCompareInfo("Age", ListSortDirection.Descending), new PropertyCompareInfo("Name", ListSortDirection.Ascending) }));

            Assert.Equal(new[] { "Cy", null, "Ann", "Bob" }, people.Select(p => p.Name));
            Assert.Throws<InvalidOperationException>(() => people.Sort(new PropertyComparer<Person>(new List<PropertyCompareInfo> { new PropertyCompareInfo("Missing", ListSortDirection.Ascending) })));
        }

        [Fact]
        public void EntityBridge_ExposesItsDynamicPropertiesThroughItsTypeDescriptor()
        {
            string name = "first";
            using (var entity = new EntityBridge())
            {
                entity["Name"] = new GetSetInvoker(typeof(string), () => name, v => name = (string)v);
                var property = TypeDescriptor.GetProperties(entity)["Name"];

                Assert.Equal("first", property.GetValue(entity));
                property.SetValue(entity, "second");
                Assert.Equal("second", name);
                Assert.Null(entity["Missing"]);
                Assert.Throws<ArgumentNullException>(() => entity[""] = new GetSetInvoker(null, () => 1, null));
            }
        }

        [Theory]
        [InlineData("someone@example.com", true)]
        [InlineData("first.last+tag@mail.example.org", true)]
        [InlineData("no-at-sign.example.com", false)]
        [InlineData("someone@", false)]
        [InlineData("", false)]
        [InlineData(null, false)]
        public void IsValidEmailAddress_TellsGoodAddressesFromBad(string address, bool valid)
        {
            Assert.Equal(valid, Commons.IsValidEmailAddress(address));
        }

        [Fact]
        public void GetMACAddress_GivesThisMachinesAddress()
        {
            var addresses = NetworkInterface.GetAllNetworkInterfaces().Select(n => n.GetPhysicalAddress().ToString()).Where(a => a != "").ToList();
            Assert.Contains(Machine.GetMACAddress(), addresses);
        }

        [Fact]
        public void XTeaEncryption_IsTheSameForTheSameInputAndKeyAndDiffersForAnotherKey()
        {
            var encryptor = EncryptorFactory.CreateEncryptor(EncryptionTypes.XTea);
            var first = encryptor.Encrypt("user name", "KEY_ONE");

            Assert.Equal(first, EncryptorFactory.CreateEncryptor(EncryptionTypes.XTea).Encrypt("user name", "KEY_ONE"));
            Assert.NotEqual(first, encryptor.Encrypt("user name", "KEY_TWO"));
            Assert.NotEqual(first, encryptor.Encrypt("user namf", "KEY_ONE"));
            Assert.DoesNotContain("user", first);
            Assert.Equal(16, Convert.FromBase64String(first).Length);
        }
    }
}
