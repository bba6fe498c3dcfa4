using WelvaDex;
using Xunit;

namespace WorldNote.Tests
{
    public class MLangTests
    {
        // Start-up reads the shipped product setting, then the string tables through PPMlangCS.DLL
        // in the product's UI language, as WNSystem.Initial/GetUIString do.
        [Fact]
        public void ShippedTableAnswersInProductLanguageAndUnknownIdIsEmpty()
        {
            WNProduct product = new WNProduct(null);
            Assert.True(product.Initial());
            Assert.Equal(WCUI_CharSet.ENGLISH, product.UILanguage);

            WNMLangUIstr mlang = new WNMLangUIstr(product.GetPath(ProductFolderID.WCPF_MSG), null);
            Assert.True(mlang.Initial());
            Assert.Equal("WorldNote Share", mlang.GetUIString("WSYSTEM.MLG", (int)MLG_WSYSTEM.strID.ID_WN_SHARE, (ushort)product.UILanguage));
            Assert.Equal("", mlang.GetUIString("WSYSTEM.MLG", 999, (ushort)product.UILanguage));
        }
    }
}
