extern alias revu100;
using System.Collections.Generic;
using System.IO;
using revu100::Mirilix.Windows.Support;
using Xunit;

namespace Mirilix.Tests.Part100
{
    public class EmailTemplatesManagerTests
    {
        /// <summary>
        /// A template saved with an empty entry in its To list opens again, the empty entry read back as an empty string.
        /// </summary>
        [Fact]
        public void ATemplateWithAnEmptyRecipientOpensAgain()
        {
            string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".xml");
            try
            {
                var template = new EmailTemplatesManager.EmailTemplate
                {
                    To = new List<string> { "someone@example.com", string.Empty },
                    Subject = "Review"
                };
                template.Save(path);

                var loaded = new EmailTemplatesManager.EmailTemplate(path);

                Assert.Equal(2, loaded.To.Count);
                Assert.Equal("someone@example.com", loaded.To[0]);
                Assert.Equal(string.Empty, loaded.To[1]);
                Assert.Equal("Review", loaded.Subject);
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}
