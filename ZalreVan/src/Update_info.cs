/*
 * Carries a list of Guids, created empty in the constructor so callers can add without a null
 * check.
 */
using System;
using System.Collections.Generic;
using AlmeVik;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace ZalreVan
{
    public class Update_info
    {
        public List<Guid> lista_poprawek { get; set; }
        public Update_info()
        {
            this.lista_poprawek = new List<Guid>();
        }
    }
}
