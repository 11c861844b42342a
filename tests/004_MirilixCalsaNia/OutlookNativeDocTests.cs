using Mirilix.CalsaNia;
using Xunit;

namespace Mirilix.Tests.Part004
{
	public class OutlookNativeDocTests
	{
		public OutlookNativeDocTests()
		{
			Mirilix.Windows.Utilities.Dependencies.WinUtilitiesFactory.Create(true);
		}

		// The page setup keeps its choices in the mail's native data: a list of values is read back as it was stored,
		// and a key never stored reads as none.
		[Fact]
		public void NativeDataReadsBackWhatWasStored()
		{
			var doc = new OutlookNativeDoc(null);

			Assert.True(doc.SetNativeData("UsePageSetup", new[] { "1", "Letter", "" }));

			Assert.Equal(new[] { "1", "Letter", "" }, doc.GetNativeData("UsePageSetup"));
			Assert.Null(doc.GetNativeData("PageSetup"));
		}
	}
}
