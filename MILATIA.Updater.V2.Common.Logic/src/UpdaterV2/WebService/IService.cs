namespace MILATIA.UpdaterV2.WebService {

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="MILATIA.UpdaterV2.WebService.IService")]
    public interface IService {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IService/ExecuteBin", ReplyAction="http://tempuri.org/IService/ExecuteBinResponse")]
        System.Threading.Tasks.Task<MILATIA.UpdaterV2.WebService.GetBackBin> ExecuteBinAsync(byte[] head, byte[] data);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IService/ExecuteXml", ReplyAction="http://tempuri.org/IService/ExecuteXmlResponse")]
        MILATIA.UpdaterV2.WebService.GetBackXml ExecuteXml(string head, string data);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IService/ExecuteXml", ReplyAction="http://tempuri.org/IService/ExecuteXmlResponse")]
        System.Threading.Tasks.Task<MILATIA.UpdaterV2.WebService.GetBackXml> ExecuteXmlAsync(string head, string data);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IService/ExecuteJSON", ReplyAction="http://tempuri.org/IService/ExecuteJSONResponse")]
        System.Threading.Tasks.Task<MILATIA.UpdaterV2.WebService.GetBackJSON> ExecuteJSONAsync(string head, string data);
    }
}
