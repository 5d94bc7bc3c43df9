using System.IO;
using System.Xml;
using System.Xml.Serialization;
using AlmeVik;

namespace LorriLia
{
    /// <summary>
    /// Zapis parametrów uruchomienia programu.
    /// </summary>
    internal static class Translator
    {
        /// <summary>
        /// Parametry startowe bieżącego połączenia (serwer i baza) jako tekst XML bez deklaracji, w jednej linii
        /// albo z wcięciami.
        /// </summary>
        public static string format_xml(bool wciecia)
        {
            ParametryStartowe ps = new ParametryStartowe { serwer = Polaczenie.serwerWU, baza = Polaczenie.bazaRALSAVEL };
            using (StringWriter sw = new StringWriter())
            {
                using (XmlWriter writer = XmlWriter.Create(sw, new XmlWriterSettings { OmitXmlDeclaration = true, Indent = wciecia }))
                    new XmlSerializer(typeof(ParametryStartowe)).Serialize(writer, ps);
                return sw.ToString();
            }
        }
    }
}
