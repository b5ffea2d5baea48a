/*
 * Edits four configured code sets as comma-separated text: one for each guideline, plus a set of
 * ignored codes. The constructor fills each text box from Globals.BaclinkConfig. The OK handler
 * parses each box back into its set and closes with OK. Cancel closes without running that
 * handler, so the sets stay as they were.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using TorroTec;

namespace BacLink
{
	public partial class GuidelineConfigurationForm : TorroTec.FormTemplate
	{
		public GuidelineConfigurationForm()
		{
			InitializeComponent();

			CLSI_CodesTextBox.Text = Globals.BaclinkConfig.CLSI_GuidelineCodes.ToLine(",", false, "\"\"");
			EUCAST_CodesTextBox.Text = Globals.BaclinkConfig.EUCAST_GuidelineCodes.ToLine(",", false, "\"\"");
			SFM_CodesTextBox.Text = Globals.BaclinkConfig.SFM_GuidelineCodes.ToLine(",", false, "\"\"");
			Ignored_CodesTextBox.Text = Globals.BaclinkConfig.Ignored_GuidelineCodes.ToLine(",", false, "\"\"");
		}

		protected override void ApplyTranslations()
		{
			this.Text = TorroTec.TorroTec_Resources.Resources.ConfigureGuidelines;

			FormInstructionsLabel.Text = TorroTec.TorroTec_Resources.Resources.PleaseDefineTheCodesUsedInYourDataToIdentifyEachAntibioticGuideline;
		}


		private void OK_Button_Click(object sender, EventArgs e)
		{

			// Pairs each text box with the set it feeds, so one loop can parse all four.
			var toParse = new List<Tuple<TextBox, HashSet<string>>>(4)
			{
				new Tuple<TextBox, HashSet<string>>(CLSI_CodesTextBox, Globals.BaclinkConfig.CLSI_GuidelineCodes),
				new Tuple<TextBox, HashSet<string>>(EUCAST_CodesTextBox, Globals.BaclinkConfig.EUCAST_GuidelineCodes),
				new Tuple<TextBox, HashSet<string>>(SFM_CodesTextBox, Globals.BaclinkConfig.SFM_GuidelineCodes),
				new Tuple<TextBox, HashSet<string>>(Ignored_CodesTextBox, Globals.BaclinkConfig.Ignored_GuidelineCodes)
			};

			foreach (var pair in toParse)
			{
				// The set is emptied first, so codes removed from the box are dropped rather than
				// kept.
				pair.Item2.Clear();
				var parsedLine = new string[0];
				int i = 0;
				TorroTec.Misc.ParseDelimitedLine(pair.Item1.Text, ",", true, ref i, ref parsedLine, int.MaxValue, false);

				foreach (string code in parsedLine)
				{
					// Entries are trimmed, and blank or repeated ones are skipped: if the parser
					// returns " A", " ", "B" and "A", the set ends up holding just A and B.
					string code_temp = code.Trim();
					if (!(string.IsNullOrWhiteSpace(code_temp)) && (!(pair.Item2.Contains(code_temp))))
					{
						pair.Item2.Add(code_temp);
					}
				}
			}

			this.DialogResult = DialogResult.OK;
			this.Close();
		}
	}
}
