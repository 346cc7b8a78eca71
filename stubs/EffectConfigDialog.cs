// Stand-in for the Paint.NET host (not Paint.NET itself): the base of an effect's own settings
// dialog, written from the TextPlusEx dialog's calls.
using System;
using System.Windows.Forms;

namespace PaintDotNet.Effects
{
	public class EffectConfigDialog : Form
	{
		protected EffectConfigToken theEffectToken;
		// The token the dialog shows when it loads: a fresh one's values, or the one it was given.
		private EffectConfigToken shownToken;

		public EffectConfigDialog()
		{
			// The derived constructor's InitializeComponent already fires change handlers that
			// write into the token, so it must exist first; a copy keeps its values to show.
			InitialInitToken();
			shownToken = (EffectConfigToken)theEffectToken.Clone();
		}

		/// <summary>The settings; set it before the dialog is shown to show a token.</summary>
		public EffectConfigToken EffectToken
		{
			get { return theEffectToken; }
			set
			{
				theEffectToken = value;
				shownToken = value;
			}
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			// A copy, since each control set here writes the dialog back into the token.
			InitDialogFromToken((EffectConfigToken)shownToken.Clone());
		}

		protected virtual void InitialInitToken()
		{
		}

		protected virtual void InitTokenFromDialog()
		{
		}

		protected virtual void InitDialogFromToken(EffectConfigToken effectToken)
		{
		}

		/// <summary>Copies the dialog's controls into the token.</summary>
		protected void FinishTokenUpdate()
		{
			InitTokenFromDialog();
		}
	}
}
