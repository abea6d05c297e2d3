// Stand-in for Moose.Amazon.AWSECommerceService, the wsdl.exe proxy of Amazon's E-Commerce SOAP service
// (generated code that no package serves). Moose's Now Playing designer creates one and sets only
// inherited members (Url, Credentials, UseDefaultCredentials); no operation of it is called.
using System.ComponentModel;
using System.Web.Services;
using System.Web.Services.Protocols;

namespace Moose.Amazon
{
    /// <summary>
    /// SOAP client of the Amazon E-Commerce Service. Mono's SoapHttpClientProtocol needs the
    /// WebServiceBinding attribute, or its constructor throws.
    /// </summary>
    [DesignerCategory("code")]
    [WebServiceBinding(Name = "AWSECommerceServiceBinding", Namespace = "http://webservices.amazon.com/AWSECommerceService/2005-10-05")]
    public class AWSECommerceService : SoapHttpClientProtocol
    {
        public AWSECommerceService()
        {
            Url = "http://soap.amazon.com/onca/soap?Service=AWSECommerceService";
        }
    }
}
