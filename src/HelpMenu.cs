namespace UtensilsPDN
{
	using System.Drawing;
	using System.Resources;
	using System.Windows.Forms;
	using PaintDotNet.Effects;
	using PaintDotNet.IndirectUI;
	using PaintDotNet.PropertySystem;

	/// <summary>
	/// The effect's help: the dialog's help button, set through the window properties, and the help
	/// window that the button opens.
	/// </summary>
	public class HelpMenu
	{
		// No help button.
		public static void DisableMenuIndirectUI(PropertyCollection props)
		{
			props[ControlInfoPropertyNames.WindowHelpContentType].Value = WindowHelpContentType.None;
		}

		// A help button that makes the host call the effect's OnWindowHelpButtonClicked.
		public static void EnableMenuIndirectUI(PropertyCollection props, string content)
		{
			props[ControlInfoPropertyNames.WindowHelpContentType].Value = WindowHelpContentType.CustomViaCallback;
			props[ControlInfoPropertyNames.WindowHelpContent].Value = content;
		}

		/// <summary>
		/// Shows, in a modal window of the given height, the "HelpText" string of the ResourceManager
		/// given as helpText, read-only, under the icon where one is given.
		/// </summary>
		public void ShowMenu(PropertyBasedEffect effect, string title, Image icon, object helpText, int height)
		{
			using (var form = new Form())
			{
				form.Text = title;
				form.Height = height;
				form.StartPosition = FormStartPosition.CenterScreen;
				form.Controls.Add(new TextBox
				{
					Multiline = true,
					ReadOnly = true,
					ScrollBars = ScrollBars.Vertical,
					Dock = DockStyle.Fill,
					Text = ((ResourceManager)helpText).GetString("HelpText"),
				});
				if (icon != null)
					form.Controls.Add(new PictureBox { Image = icon, Dock = DockStyle.Top, Height = icon.Height, SizeMode = PictureBoxSizeMode.CenterImage });
				form.ShowDialog();
			}
		}
	}
}
