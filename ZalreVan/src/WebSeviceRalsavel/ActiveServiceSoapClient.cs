/*
 * Client proxy for the ActiveServiceSoap contract, built on WCF's ClientBase. Each constructor
 * only chooses the endpoint, either from the application configuration or from a binding and
 * address passed in. Each operation method hands its arguments unchanged to base.Channel and
 * returns the service's reply as it comes. Building the request text and parsing the returned
 * strings are left to the callers.
 */
#pragma warning disable 1591

namespace ZalreVan.WebSeviceRalsavel {
    
    
    /// <remarks/>
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class ActiveServiceSoapClient : System.ServiceModel.ClientBase<ZalreVan.WebSeviceRalsavel.ActiveServiceSoap>, ZalreVan.WebSeviceRalsavel.ActiveServiceSoap {

        /// <summary>
        /// Reads the endpoint for this contract from the application configuration.
        /// </summary>
        public ActiveServiceSoapClient() {
        }

        /// <summary>
        /// Picks the client endpoint with this name from the configuration.
        /// </summary>
        public ActiveServiceSoapClient(string endpointConfigurationName) :
                base(endpointConfigurationName) {
        }

        /// <summary>
        /// Takes the binding from the named configuration endpoint, but sends to remoteAddress
        /// instead of the configured address.
        /// </summary>
        public ActiveServiceSoapClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }

        public ActiveServiceSoapClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }

        /// <summary>
        /// Needs no configuration entry, because the binding and the address are both supplied in
        /// code.
        /// </summary>
        public ActiveServiceSoapClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }

        /// <summary>
        /// Each call is synchronous. It opens the channel on first use and blocks until the reply
        /// arrives or the binding's send timeout passes. Communication errors and service faults
        /// propagate to the caller.
        /// </summary>
        public string retActivCode(string _zamowienieXML) {
            return base.Channel.retActivCode(_zamowienieXML);
        }
        
        public string checkTransaction(string _zamowienieXML) {
            return base.Channel.checkTransaction(_zamowienieXML);
        }
        
        public string checkConnection(string tryb, string db_ver, int prgkod, string use_guid) {
            return base.Channel.checkConnection(tryb, db_ver, prgkod, use_guid);
        }
        
        public string checkConnectionV2(string tryb, string db_ver, int prgkod, string use_guid, string kodaktbazy) {
            return base.Channel.checkConnectionV2(tryb, db_ver, prgkod, use_guid, kodaktbazy);
        }
        
        public string checkActivLicense(string kod_rejestracyjny) {
            return base.Channel.checkActivLicense(kod_rejestracyjny);
        }
        
        public string authorizeUser(string parametryLogowania) {
            return base.Channel.authorizeUser(parametryLogowania);
        }
        
        /// <summary>
        /// The XML and session parameters are plain strings. The proxy neither builds nor checks
        /// them, so callers must serialize the order data themselves and keep the session id.
        /// </summary>
        public string makeOrder(string _zamowienieXML, string _dodatkoweInfoXML, string _idSesji) {
            return base.Channel.makeOrder(_zamowienieXML, _dodatkoweInfoXML, _idSesji);
        }
        
        public string changeOrderDelivery(string _id_koszyka, string _idSesji) {
            return base.Channel.changeOrderDelivery(_id_koszyka, _idSesji);
        }
        
        public string addOrderPayment(string _id_koszyka, string _idSesji) {
            return base.Channel.addOrderPayment(_id_koszyka, _idSesji);
        }
        
        public string checkOrderPaymentStatus(string _id_koszyka, string _idSesji) {
            return base.Channel.checkOrderPaymentStatus(_id_koszyka, _idSesji);
        }
        
        public string getCertificate(string _daneXML) {
            return base.Channel.getCertificate(_daneXML);
        }
        
        public string checkCertificate(string _daneXML) {
            return base.Channel.checkCertificate(_daneXML);
        }
        
        public string checkProgVer(string _daneXML) {
            return base.Channel.checkProgVer(_daneXML);
        }
        
        public string getBOConfig(string _daneXML) {
            return base.Channel.getBOConfig(_daneXML);
        }
        
        public string checkCustomer(string _nip) {
            return base.Channel.checkCustomer(_nip);
        }
        
        /// <summary>
        /// This is the only operation here without a return value, so the caller gets no reply text
        /// to inspect.
        /// </summary>
        public void cofRegisterRequest(string _daneXML) {
            base.Channel.cofRegisterRequest(_daneXML);
        }
        
        public string checkCustomerLicense(string _daneXML) {
            return base.Channel.checkCustomerLicense(_daneXML);
        }
        
        public string GetStats(string _stats) {
            return base.Channel.GetStats(_stats);
        }
        
        public string SprawdzAktualizacje(string zapytanie) {
            return base.Channel.SprawdzAktualizacje(zapytanie);
        }
        
        public string PobierzSerwery() {
            return base.Channel.PobierzSerwery();
        }
        
        public string PobierzKonfiguracje() {
            return base.Channel.PobierzKonfiguracje();
        }
        
        public string PobierzProgramy() {
            return base.Channel.PobierzProgramy();
        }
        
        public string PobierzWskazniki(string daneLicencji) {
            return base.Channel.PobierzWskazniki(daneLicencji);
        }
        
        public string PobierzParametryLicencji(string daneLicencji) {
            return base.Channel.PobierzParametryLicencji(daneLicencji);
        }
        
        public string SprawdzWersjeUslugSubskrypcyjnych(string daneLicencji) {
            return base.Channel.SprawdzWersjeUslugSubskrypcyjnych(daneLicencji);
        }
        
        public string SprawdzDostepUslugSubskrypcyjnych(string kodAkt, string kodUslugi) {
            return base.Channel.SprawdzDostepUslugSubskrypcyjnych(kodAkt, kodUslugi);
        }
        
        /// <summary>
        /// This is the only operation returning an int. The format string is passed through and the
        /// value comes straight from the service; this proxy does not interpret it.
        /// </summary>
        public int PodajDateSerwera(string format) {
            return base.Channel.PodajDateSerwera(format);
        }
    }
}
#pragma warning restore 1591
