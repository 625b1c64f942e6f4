using System;
using System.CodeDom.Compiler;
using System.ServiceModel;
using System.Threading.Tasks;
using System.Xml.Serialization;

namespace WSAA
{
    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [ServiceContract(Namespace = "http://wsaa.view.sua.dvadac.desein.afip.gov", ConfigurationName = "WSAA.LoginCMS")]
    public interface LoginCMS
    {
        [OperationContract(Action = "", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        Task<loginCmsResponse> loginCmsAsync(loginCmsRequest request);
    }

    [MessageContract(WrapperName = "loginCms", WrapperNamespace = "http://wsaa.view.sua.dvadac.desein.afip.gov", IsWrapped = true)]
    public class loginCmsRequest
    {
        [MessageBodyMember(Namespace = "http://wsaa.view.sua.dvadac.desein.afip.gov", Order = 0)]
        public string in0;

        public loginCmsRequest()
        {
        }

        public loginCmsRequest(string in0) => this.in0 = in0;
    }

    [MessageContract(WrapperName = "loginCmsResponse", WrapperNamespace = "http://wsaa.view.sua.dvadac.desein.afip.gov", IsWrapped = true)]
    public class loginCmsResponse
    {
        [MessageBodyMember(Namespace = "http://wsaa.view.sua.dvadac.desein.afip.gov", Order = 0)]
        public string loginCmsReturn;
    }

    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    public class LoginCMSClient : ClientBase<LoginCMS>, LoginCMS
    {
        public enum EndpointConfiguration
        {
            LoginCms
        }

        // Seguridad de transporte para una direccion https, ninguna para http
        public LoginCMSClient(EndpointConfiguration endpointConfiguration, string remoteAddress) : base(
            new BasicHttpBinding(remoteAddress.StartsWith("https", StringComparison.OrdinalIgnoreCase)
                ? BasicHttpSecurityMode.Transport
                : BasicHttpSecurityMode.None), new EndpointAddress(remoteAddress))
        {
        }

        Task<loginCmsResponse> LoginCMS.loginCmsAsync(loginCmsRequest request) => Channel.loginCmsAsync(request);

        public Task<loginCmsResponse> loginCmsAsync(string in0) => ((LoginCMS) this).loginCmsAsync(new loginCmsRequest(in0));
    }
}
