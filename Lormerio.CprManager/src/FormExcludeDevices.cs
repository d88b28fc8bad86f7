/*
 * Shows the catalogue's firmware types as a checked list, checking those whose ID appears in the
 * excluded string. Excluded ids that are not in the catalogue are appended as extra checked rows.
 * ExcludedIds rebuilds the string from the checked rows.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Lormerio.Common;

namespace Lormerio.CprManager
{
	/// <summary>
	/// Chooses the device ids that a search skips, listed with their product names from the
	/// catalogue. The ids are kept as one comma separated string.
	/// </summary>
	public class FormExcludeDevices : Form
	{
		private CheckedListBox m_lstIds = new CheckedListBox();

		public FormExcludeDevices(string excludedIds, Lormerio.Common.Products products)
		{
			Text = "Exclude Devices";
			ClientSize = new Size(360, 360);
			StartPosition = FormStartPosition.CenterParent;
			// Empty pieces such as ",," are dropped, but pieces are not trimmed, so " 12" would
			// not match the catalogue ID "12".
			List<string> excluded = new List<string>((excludedIds ?? "").Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries));
			if (products != null)
			{
				foreach (FirmwareType ft in products.FirmwareTypes)
				{
					// Remove returns true when the ID was excluded, which checks the row, and it
					// takes the ID out of the list. For example, "12,AB" with catalogue ID 12
					// gives a checked "12 - name" row and leaves only "AB" for the loop below.
					m_lstIds.Items.Add(new CprNameValue(ft.ID + " - " + ft.Name, 0), excluded.Remove(ft.ID));
				}
			}
			foreach (string id in excluded)
				m_lstIds.Items.Add(new CprNameValue(id, 0), true);
			m_lstIds.CheckOnClick = true;
			m_lstIds.SetBounds(8, 8, 344, 300);
			m_lstIds.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			Button btnOK = new Button();
			btnOK.Text = "OK";
			btnOK.DialogResult = DialogResult.OK;
			btnOK.SetBounds(182, 320, 80, 28);
			Button btnCancel = new Button();
			btnCancel.Text = "Cancel";
			btnCancel.DialogResult = DialogResult.Cancel;
			btnCancel.SetBounds(272, 320, 80, 28);
			btnOK.Anchor = btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			Controls.AddRange(new Control[] { m_lstIds, btnOK, btnCancel });
			AcceptButton = btnOK;
			CancelButton = btnCancel;
		}

		public string ExcludedIds
		{
			get
			{
				List<string> ids = new List<string>();
				foreach (CprNameValue item in m_lstIds.CheckedItems)
					ids.Add(item.Name.Split(' ')[0]);
				return string.Join(",", ids.ToArray());
			}
		}
	}
}
