namespace Pritatro.Brivenex.SecClient.ServiceReference {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    internal interface ISecurityServiceCallback {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISecurityService/SaveXmlDocument", ReplyAction="http://tempuri.org/ISecurityService/SaveXmlDocumentResponse")]
        void SaveXmlDocument(System.Xml.Linq.XElement doc, string fileName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISecurityService/LoadXmlDocument", ReplyAction="http://tempuri.org/ISecurityService/LoadXmlDocumentResponse")]
        System.Xml.Linq.XElement LoadXmlDocument(string fileName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISecurityService/ReadTextFromFile", ReplyAction="http://tempuri.org/ISecurityService/ReadTextFromFileResponse")]
        string ReadTextFromFile(string pathToPrivateKey);
    }
}
