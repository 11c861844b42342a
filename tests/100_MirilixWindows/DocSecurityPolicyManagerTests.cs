extern alias revu100;
using System;
using System.Reflection;
using System.Runtime.Serialization;
using System.Xml.Linq;
using DradeZa.Dependencies;
using revu100::Mirilix.Windows.Dialogs.DocumentSecurity;
using Xunit;

namespace Mirilix.Tests.Part100
{
    // The saved document security policies that the change security dialog lists after its
    // unnamed default entry.
    public class DocSecurityPolicyManagerTests
    {
        /// <summary>
        /// Loading the saved policies keeps the unnamed default entry first, so the first saved
        /// policy is not taken for the default.
        /// </summary>
        [Fact]
        public void LoadedPoliciesFollowTheDefaultEntry()
        {
            Mirilix.Windows.Utilities.Dependencies.WinUtilitiesFactory.Create(true);
            WinPDFFactoryBase.Create(true);
            // The program makes the manager before its preferences load, registering it with them;
            // the test makes it without that registration, with the list its constructor sets.
            var manager = (DocSecurityPolicyManager)FormatterServices.GetUninitializedObject(typeof(DocSecurityPolicyManager));
            FieldInfo items = typeof(DocSecurityPolicyManager).GetField("m_oSavedItemsDict", BindingFlags.Instance | BindingFlags.NonPublic);
            items.SetValue(manager, Activator.CreateInstance(items.FieldType));

            manager.LoadUserSettings(XElement.Parse("<SecurityPolicy><SecurityPolicyItem><Name>Secure</Name></SecurityPolicyItem></SecurityPolicy>"));

            Assert.Equal(new[] { "", "Secure" }, manager.DocSecurityPolicyNames);
        }
    }
}
