using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Configuration;

namespace WNBUtility
{
    /// <summary>
    /// Settings are stored as Configuration/Section/Key elements whose inner text is the value, in
    /// a file whose extension is always forced to ".Setting".
    /// </summary>
    public class WCSetting
    {
        public WCSetting()
        {
        }
        
        private static void CreateNewXmlFile(string strFileName)
        {
            XmlTextWriter textWritter = new XmlTextWriter(strFileName, Encoding.UTF8);
            textWritter.Formatting = Formatting.Indented;
            // Writes standalone="no" and an empty Configuration root for SetValue to fill.
            textWritter.WriteStartDocument(false);
            textWritter.WriteComment("WorldNote Application configuration file");
            textWritter.WriteStartElement("Configuration");
            textWritter.WriteEndElement();
            textWritter.Flush();
            textWritter.Close();
        }

        #region Get/Set Value Member

        public static void GetValue(string strFileName, string strSection, string strKey, out bool bValue)
        {
            // The string overload changes the extension again, which yields the same name.
            strFileName = Path.ChangeExtension(strFileName, ".Setting");//副檔名統一改設定檔的格式      
            //----
            string str2ndValue = "";
            GetValue(strFileName, strSection, strKey, out str2ndValue);
            // Boolean.Parse accepts "True" or "False" in any case, which matches what
            // bValue.ToString() writes. A missing file, section or key has already thrown
            // ConfigurationException.
            bValue = Boolean.Parse(str2ndValue);
        }
        public static void SetValue(string strFileName, string strSection, string strKey, bool bValue)
        {
            strFileName = Path.ChangeExtension(strFileName, ".Setting");//副檔名統一改設定檔的格式      
            //----
            SetValue(strFileName, strSection, strKey, bValue.ToString());
        }

        public static void GetValue(string strFileName, string strSection, string strKey, out int nValue)
        {
            strFileName = Path.ChangeExtension(strFileName, ".Setting");//副檔名統一改設定檔的格式      
            //----
            string str2ndValue = "";
            GetValue(strFileName, strSection, strKey, out str2ndValue);
            // Non-numeric text throws FormatException.
            nValue = Int32.Parse(str2ndValue);
        }
        public static void SetValue(string strFileName, string strSection, string strKey, int nValue)
        {
            strFileName = Path.ChangeExtension(strFileName, ".Setting");//副檔名統一改設定檔的格式      
            //----
            SetValue(strFileName, strSection, strKey, nValue.ToString());
        }

        public static void GetValue(string strFileName, string strSection, string strKey, out string strValue)
        {
            strFileName = Path.ChangeExtension(strFileName, ".Setting");//副檔名統一改設定檔的格式      
            //----
            strValue = "";
            XmlDocument XmlDoc = new XmlDocument();
            // No external resources such as DTDs are resolved while loading.
            XmlDoc.XmlResolver = null;
            try
            {
                XmlDoc.Load(strFileName);
            }
            catch (Exception ecp)
            {
                throw new ConfigurationException("caonot load setting file  " + strFileName + "\r\n" + ecp.Message, ecp);
            }
            XmlElement rootNode = XmlDoc.DocumentElement;
            if (rootNode.Name != "Configuration")
            {
                throw new ConfigurationException("RootNode is not Configuration real = " + rootNode.Name);
            }
            // Section and key are used as XPath, so each must be a valid element name without path
            // characters; the first match wins.
            XmlNode sectionNode = XmlDoc.SelectSingleNode("Configuration/" + strSection);
            if (sectionNode == null)
            {
                throw new ConfigurationException("caonot find section:" + strSection);

            }
            XmlNode valueNode = sectionNode.SelectSingleNode(strKey);
            if (valueNode != null)
            {
                // InnerText returns all text under the key, or an empty string for an empty
                // element.
                strValue = valueNode.InnerText;
            }
            else
            {
                throw new ConfigurationException("caonot find key:" + strKey);
            }
        }
        /// <summary>
        /// 設定檔名裡的Value值
        /// </summary>
        /// <param name="strFileName">設定檔名</param>
        /// <param name="strSection">設定檔名裡的某個段落值</param>
        /// <param name="strKey">設定檔名裡的某個段落裡的Key值名稱</param>
        /// <param name="strValue">設定檔名裡的某個段落裡的某個Key裡的Value值</param>
        public static void SetValue(string strFileName, string strSection, string strKey, string strValue)
        {
            strFileName = Path.ChangeExtension(strFileName, ".Setting");//副檔名統一改設定檔的格式
            bool bResult = true;
            XmlDocument XmlDoc = new XmlDocument();
            XmlDoc.XmlResolver = null;
            try
            {
                XmlDoc.Load(strFileName);
            }
            catch (Exception exp)
            {
                exp.Message.ToString();
                bResult = false;
                // Any file that fails to load, whether it exists or not, is replaced by an empty
                // Configuration document, so unreadable content is discarded.
                CreateNewXmlFile(strFileName);
            }
            if (bResult == false)
            {
                try
                {
                    XmlDoc.Load(strFileName);
                }
                catch (Exception ecp)
                {
                    throw new ConfigurationException("caonot load setting file  " + strFileName + "\r\n" + ecp.Message, ecp);
                }
            }
            XmlElement rootNode = XmlDoc.DocumentElement;
            if (rootNode.Name != "Configuration")
            {
                throw new ConfigurationException("RootNode is not Configuration real = " + rootNode.Name);
            }
            XmlNode sectionNode = XmlDoc.SelectSingleNode("Configuration/" + strSection);
            // Missing sections are created under the root, and missing keys under their section.
            if (sectionNode == null)
            {
                //create section
                try
                {
                    XmlNode newNode = XmlDoc.CreateNode(XmlNodeType.Element, strSection, "");
                    rootNode.AppendChild(newNode);
                    sectionNode = newNode;
                }
                catch (Exception ecp)
                {
                    throw new ConfigurationException("create node error" + ecp.Message, ecp);
                }
            }
            try
            {
                XmlNode valueNode = sectionNode.SelectSingleNode(strKey);
                if (valueNode != null)
                {
                    valueNode.InnerText = strValue;
                }
                else
                {
                    XmlNode newNode = XmlDoc.CreateNode(XmlNodeType.Element, strKey, "");
                    newNode.InnerText = strValue;
                    sectionNode.AppendChild(newNode);
                }
                // The whole document is rewritten on every call.
                XmlDoc.Save(strFileName);
            }
            catch (Exception ecp)
            {
                throw new ConfigurationException("RootNode is not Configuration real = " + ecp.Message, ecp);
            }
        }

        #endregion
    }
}
