using System;
using System.Reflection;
using TorviRa;
using WelvaDex;
using Xunit;

namespace WorldNote.Tests
{
    [Collection("WNSystem")]
    public class TorviRaTests
    {
        // The note and page views take every text through MLG_TORVIRA from TORVIRA.MLG in the
        // product's language, as WNSystem.Initial sets it up; the language dialog asks for
        // "ID_SERBIAN " with a trailing space, and an unknown key gives "".
        [Fact]
        public void EveryKeyTheViewsAskForFindsItsText()
        {
            WNProduct product = new WNProduct(null);
            Assert.True(product.Initial());
            WNMLangUIstr mlang = new WNMLangUIstr(product.GetPath(ProductFolderID.WCPF_MSG), null);
            Assert.True(mlang.Initial());
            WNSystem sys = new WNSystem();
            typeof(WNSystem).GetField("m_Product", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(sys, product);
            typeof(WNSystem).GetField("m_Mlang", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(sys, mlang);
            WNSystem.SetSystem(ref sys);

            MLG_TORVIRA text = new MLG_TORVIRA();
            foreach (string key in Enum.GetNames(typeof(MLG_TORVIRA.strID)))
                Assert.NotEqual("", text[key]);
            Assert.Equal("Serbian", text["ID_SERBIAN "]);
            Assert.Equal("Paste", text["ID_PASTE"]);
            Assert.Equal("", text["ID_NONE"]);
        }
    }
}
