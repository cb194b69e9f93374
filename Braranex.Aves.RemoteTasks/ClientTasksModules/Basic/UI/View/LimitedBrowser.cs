using System;
using System.Windows.Forms;

namespace Braranex.Aves.RemoteTasks.ClientTasksModules.Basic.UI.View
{
	/// <summary>
	///  Finestra di dialogo per la visualizzazione delle pagine web
	///  ad indirizzo limitato
	/// </summary>
	public partial class LimitedBrowser : Form
	{
		/// <summary>
		/// These must match the helpdesk page ids exactly. Input ids use colons, while label ids
		/// use underscores.
		/// </summary>
		private const string HELPDESK_TXT_USERNAME_FIELD = "_ctl0:_ctl0:_ctl0:txtUsername";
		private const string HELPDESK_TXT_PASSWORD_FIELD = "_ctl0:_ctl0:_ctl0:txtPassword";
		private const string HELPDESK_LOGIN_COMMAND = "_ctl0:_ctl0:_ctl0:cmdLogin";
		private const string HELPDESK_RESULT_MESSAGE_FIELD = "_ctl0__ctl0__ctl1_lblMessage";
		private const string HELPDESK_RESULT_CHECK_PASSWORD_FIELD = "_ctl0__ctl0__ctl0_checkPwd";

		#region _Private members

		private LimitedBrowserNavigationsTypes _navigationType;
		private string _urlAddress;
		private string _userName;
		private string _password;
		#endregion

		#region Public
		/// <summary>
		/// Inizializza un nuovo oggetto istanza della classe LimitedBrowser
		/// </summary>
		/// <param name="navigationType">Tipo di navigazione</param>
		/// <param name="urlAddress">Indirizzo url della pagina da caricare</param>
		/// <param name="title">Titolo della finestra</param>
		public LimitedBrowser(LimitedBrowserNavigationsTypes navigationType, String urlAddress, string title)
			: this(navigationType, urlAddress, title, null, null)
		{				
		}

		/// <summary>
		/// Inizializza un nuovo oggetto istanza della classe LimitedBrowser
		/// </summary>
		/// <param name="navigationType">Tipo di navigazione</param>
		/// <param name="urlAddress">Indirizzo url della pagina da caricare</param>
		/// <param name="title">Titolo della finestra</param>
		/// <param name="userName">
		/// Nome utente (necessario se il tipo di navigazione è Helpdesk)</param>
		/// <param name="password">
		/// Password (necessaria se il tipo di navigazione è Helpdesk)</param>
		public LimitedBrowser(LimitedBrowserNavigationsTypes navigationType, 
			String urlAddress, string title, string userName, string password)
		{
			InitializeComponent();
			_navigationType = navigationType;
			_urlAddress = urlAddress;
			_userName = userName;
			_password = password;
			this.Text = title;
		}
		#endregion

		#region Protected
		/// <summary>
		/// Rende visibile una finestra di primo livello la prima volta che viene visualizzata.
		/// </summary>
		protected override void OnShown(EventArgs e)
		{
			base.OnShown(e);
			// Navigation starts only once the form is shown, after the constructor has stored the
			// credentials.
			myBrowser.Navigate(_urlAddress);
		}
		#endregion

		#region Events
		/// <summary>
		/// Al completamento della navigazione, mette
		/// gli username e password inseriti in fase di
		/// costruzione dell'oggetto nei campi username e passsword 
		/// e lancia il login sul sito dell'help desk.
		/// </summary>
		private void myBrowser_DocumentCompleted(object sender, 
			WebBrowserDocumentCompletedEventArgs e)
		{
			// These are refreshed after every completed document so they follow the browser
			// history.
			BackField.Enabled = myBrowser.CanGoBack;
			forwardField.Enabled = myBrowser.CanGoForward;


			if (_navigationType == LimitedBrowserNavigationsTypes.HelpDesk)
			{
				//Gets the username field
				HtmlElement username =
					this.myBrowser.Document.GetElementById(HELPDESK_TXT_USERNAME_FIELD);

				//Gets the password field
				HtmlElement password =
					this.myBrowser.Document.GetElementById(HELPDESK_TXT_PASSWORD_FIELD);

				//Gets the login button
				HtmlElement loginButton =
					this.myBrowser.Document.GetElementById(HELPDESK_LOGIN_COMMAND);

				// All three form elements must be found. Any other page, including the one shown
				// after a successful login, is left untouched.
				if (username != null && password != null && loginButton != null)
				{

					//controlla se il login è già avvenuto (nel caso non fa accedere di nuovo
					// e mantiene la navigabilità della pagina
					HtmlElement resultMessage =
						this.myBrowser.Document.
						GetElementById(HELPDESK_RESULT_MESSAGE_FIELD);

					HtmlElement resultChangePassword =
						this.myBrowser.Document.
						GetElementById(HELPDESK_RESULT_CHECK_PASSWORD_FIELD);

					// A non-blank message label means the last attempt was answered with an error.
					// The click below reloads the page and runs this handler again, so without
					// this check a rejected login would be resubmitted on every load.
					if (resultMessage != null && (!string.IsNullOrWhiteSpace(resultMessage.InnerHtml)))
					{
						return; //do not login
					}
					//se si è sul modulo di cambio password, non accedere
					//il sistema mostra se preso il messaggio il form di cambio pwd
					if (resultChangePassword != null && (!string.IsNullOrWhiteSpace(resultChangePassword.InnerHtml)))
					{
						return; //si è sulla pagina di cambio password
					}

					// The three-argument constructor leaves these null, so HelpDesk mode needs the
					// five-argument one.
					username.InnerText = _userName;
					password.InnerText = _password;

					// This submits the form, so a new DocumentCompleted follows for the response
					// page.
					loginButton.InvokeMember("Click");
				}
			}

		}
		/// <summary>
		/// Naviga all'indirizzo precedente
		/// </summary>
		private void BackField_Click(object sender, EventArgs e)
		{
			myBrowser.GoBack();
		}

		/// <summary>
		/// Naviga all'indirizzo successivo
		/// </summary>
		private void forwardField_Click(object sender, EventArgs e)
		{
			myBrowser.GoForward();
		}

		/// <summary>
		/// Interrompe il caricamento della pagina corrente
		/// </summary>
		private void stopField_Click(object sender, EventArgs e)
		{
			myBrowser.Stop();
		}

		/// <summary>
		/// Aggiorna la pagina corrente
		/// </summary>
		private void refreshField_Click(object sender, EventArgs e)
		{
			myBrowser.Refresh();
		}

		/// <summary>
		/// Stampa la pagina corrente
		/// </summary>
		private void printField_Click(object sender, EventArgs e)
		{
			myBrowser.ShowPrintPreviewDialog();
		}
		#endregion
	}

}
