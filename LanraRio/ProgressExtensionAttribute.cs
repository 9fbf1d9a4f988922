using System;
using System.Web.Services.Protocols;

namespace LanraRio
{
	/// <summary>
	/// This attribute must be used on a WebMethod to get information on client's uploading progress. 
	/// </summary>
	[AttributeUsage(AttributeTargets.Method)]
	//Inherit the SoapExtensionAttribute to be recognized by the framework as a valid SOAP Extension type.
	//This is used when doing Web reference and the client's agent will inherit the extension to let the
	//server know that there is a SOAP Extension which is being used.
	public class ProgressExtensionAttribute: SoapExtensionAttribute
	{
		/// <summary>
		/// Defaults to 0 unless set where the attribute is applied.
		/// </summary>
		int priority;
		//Specify the type to use for the extension that is being defined.
		//So whenever we point to the webservice, the client's agent will recognize that
		//we are using extension here.
		public override Type ExtensionType
		{
			// The SOAP framework creates this extension type for each call to a method marked with
			// the attribute, such as SaveLog on the proxy.
			get { return typeof(ProgressExtension);}
		}
		//Specify the priority of the extension
		public override int Priority
		{
			get { return priority;}
			set { priority = value; }
		}
	}
		
}
