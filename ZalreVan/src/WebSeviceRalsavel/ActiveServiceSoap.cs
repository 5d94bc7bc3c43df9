namespace ZalreVan.WebSeviceRalsavel {
    using System;
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="https://activation.example/webactivation", ConfigurationName="WebSeviceRalsavel.ActiveServiceSoap")]
    public interface ActiveServiceSoap {
        
        [System.ServiceModel.OperationContractAttribute(Action="https://activation.example/webactivation/retActivCode", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string retActivCode(string _zamowienieXML);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://activation.example/webactivation/checkTransaction", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string checkTransaction(string _zamowienieXML);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://activation.example/webactivation/checkConnection", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string checkConnection(string tryb, string db_ver, int prgkod, string use_guid);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://activation.example/webactivation/checkConnectionV2", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string checkConnectionV2(string tryb, string db_ver, int prgkod, string use_guid, string kodaktbazy);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://activation.example/webactivation/checkActivLicense", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string checkActivLicense(string kod_rejestracyjny);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://activation.example/webactivation/authorizeUser", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string authorizeUser(string parametryLogowania);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://activation.example/webactivation/makeOrder", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string makeOrder(string _zamowienieXML, string _dodatkoweInfoXML, string _idSesji);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://activation.example/webactivation/changeOrderDelivery", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string changeOrderDelivery(string _id_koszyka, string _idSesji);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://activation.example/webactivation/addOrderPayment", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string addOrderPayment(string _id_koszyka, string _idSesji);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://activation.example/webactivation/checkOrderPaymentStatus", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string checkOrderPaymentStatus(string _id_koszyka, string _idSesji);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://activation.example/webactivation/getCertificate", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string getCertificate(string _daneXML);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://activation.example/webactivation/checkCertificate", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string checkCertificate(string _daneXML);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://activation.example/webactivation/checkProgVer", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string checkProgVer(string _daneXML);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://activation.example/webactivation/getBOConfig", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string getBOConfig(string _daneXML);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://activation.example/webactivation/checkCustomer", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string checkCustomer(string _nip);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://activation.example/webactivation/cofRegisterRequest", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        void cofRegisterRequest(string _daneXML);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://activation.example/webactivation/checkCustomerLicense", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string checkCustomerLicense(string _daneXML);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://activation.example/webactivation/GetStats", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string GetStats(string _stats);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://activation.example/webactivation/SprawdzAktualizacje", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string SprawdzAktualizacje(string zapytanie);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://activation.example/webactivation/PobierzSerwery", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string PobierzSerwery();
        
        [System.ServiceModel.OperationContractAttribute(Action="https://activation.example/webactivation/PobierzKonfiguracje", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string PobierzKonfiguracje();
        
        [System.ServiceModel.OperationContractAttribute(Action="https://activation.example/webactivation/PobierzProgramy", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string PobierzProgramy();
        
        [System.ServiceModel.OperationContractAttribute(Action="https://activation.example/webactivation/PobierzWskazniki", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string PobierzWskazniki(string daneLicencji);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://activation.example/webactivation/PobierzParametryLicencji", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string PobierzParametryLicencji(string daneLicencji);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://activation.example/webactivation/SprawdzWersjeUslugSubskrypcyjnych", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string SprawdzWersjeUslugSubskrypcyjnych(string daneLicencji);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://activation.example/webactivation/SprawdzDostepUslugSubskrypcyjnych", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string SprawdzDostepUslugSubskrypcyjnych(string kodAkt, string kodUslugi);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://activation.example/webactivation/PodajDateSerwera", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        int PodajDateSerwera(string format);
    }

#pragma warning restore 1591
}
