namespace Resto.Front.Api.CloverPlugin.Properties
{
	[global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "17.0.0.0")]
	internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase
	{
		private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

		public static Settings Default
		{
			get { return defaultInstance; }
		}

		[global::System.Configuration.ApplicationScopedSettingAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("False")]
		public bool DisableDuplicateChecking
		{
			get { return ((bool)(this["DisableDuplicateChecking"])); }
		}

		[global::System.Configuration.ApplicationScopedSettingAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("True")]
		public bool DisablePrinting
		{
			get { return ((bool)(this["DisablePrinting"])); }
		}

		[global::System.Configuration.ApplicationScopedSettingAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("True")]
		public bool DisableReceiptSelection
		{
			get { return ((bool)(this["DisableReceiptSelection"])); }
		}

		[global::System.Configuration.ApplicationScopedSettingAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("True")]
		public bool PrintReceiptOnPOS
		{
			get { return ((bool)(this["PrintReceiptOnPOS"])); }
		}

		[global::System.Configuration.ApplicationScopedSettingAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute(@"<?xml version=""1.0"" encoding=""utf-16""?>
<ArrayOfString xmlns:xsi=""http://www.w3.org/2001/XMLSchema-instance"" xmlns:xsd=""http://www.w3.org/2001/XMLSchema"">
  <string>[center bold]CLOVER</string>
  <string>[center]{date}</string>
  <string>[pair]Cashier|{cashier}</string>
  <string>[pair]Card|{card_type} {type} *{last}</string>
  <string>[pair]Entry|{method}</string>
  <string>[pair]Auth|{auth}</string>
  <string>[pair]Reference|{rid}</string>
  <string>[pair]AID|{aid}</string>
  <string>[pair]Transaction|{transaction}</string>
  <string>[pair]Order|{order}</string>
  <string>[pair]Payment|{payment}</string>
  <string>[pair]Sum|{sum}</string>
  <string>[pair bold]Total|{total}</string>
  <string>[left]Approved</string>
  <string>[left bold]Thank you</string>
</ArrayOfString>")]
		public global::System.Collections.Specialized.StringCollection template
		{
			get { return ((global::System.Collections.Specialized.StringCollection)(this["template"])); }
		}

		[global::System.Configuration.ApplicationScopedSettingAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("Clover")]
		public string PaymentTypeName
		{
			get { return ((string)(this["PaymentTypeName"])); }
		}

		[global::System.Configuration.ApplicationScopedSettingAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("")]
		public string IntegrationUserPin
		{
			get { return ((string)(this["IntegrationUserPin"])); }
		}

		[global::System.Configuration.ApplicationScopedSettingAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("Resto.Front.Api.CloverPlugin")]
		public string RemoteApplicationId
		{
			get { return ((string)(this["RemoteApplicationId"])); }
		}
	}
}
