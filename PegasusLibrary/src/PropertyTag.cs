/*
 * Loads a JPEG embedded as a manifest resource in this assembly and exposes the first metadata
 * property item read from it. The item is cached in a static field, so later reads reuse it.
 */
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using System.Reflection;

namespace Pegasus.Library
{
    public class PropertyTag
    {
        public static PropertyItem PropertyItem
        {
            get
            {
                if (propertyItem == null)
                {
                    Assembly ass = Assembly.GetExecutingAssembly();
                    string resourceName = "Pegasus.Library.TagContainer.jpg";
                    Stream strm = ass.GetManifestResourceStream(resourceName);
                    Image img = Image.FromStream(strm);
                    propertyItem = img.PropertyItems[0];
                }

                return propertyItem;
            }
        }

        /// <summary>
        /// Stays null until the first read of PropertyItem fills it.
        /// </summary>
        private static PropertyItem propertyItem;
    }
}
