/*
 * Lists every player but the chosen one as a checkbox, pre-ticked when its MAC is in the chosen
 * player's SyncedClients, and returns the ticked PlayerClient objects after the dialog closes.
 */
using System;
using System.Collections;
using System.Windows.Forms;

namespace Moose
{
	/// <summary>
	/// Popup from the Options players tab: choose the players to sync with the selected one
	/// </summary>
	public class OptionsSyncPopup : Form
	{
		private System.Windows.Forms.Label labelSync;
		private System.Windows.Forms.CheckedListBox listPlayers;
		private System.Windows.Forms.Button buttonOk;
		private System.Windows.Forms.Button buttonCancel;

		// The players offered, in the order of the list's items
		private ArrayList m_listPlayers = new ArrayList();

		public OptionsSyncPopup()
		{
			InitializeComponent();
		}

		public void PopulatePlayers(PlayerClient pPlayer, ArrayList listClients)
		{
			labelSync.Text = "Sync \"" + pPlayer.Name + "\" with:";

			m_listPlayers.Clear();
			listPlayers.Items.Clear();
			foreach (PlayerClient client in listClients)
			{
				// MACs are compared ignoring case, and m_listPlayers gets exactly one entry per
				// list item in the same order, which GetSelectedPlayers relies on to map a checked
				// index back to its PlayerClient.
				if (String.Compare(client.MAC, pPlayer.MAC, true) == 0)
					continue;

				// Tick the players it is already synced with
				bool bSynced = false;
				foreach (string sMac in pPlayer.SyncedClients)
				{
					if (String.Compare(sMac, client.MAC, true) == 0)
						bSynced = true;
				}

				m_listPlayers.Add(client);
				listPlayers.Items.Add(client.Name + " (" + client.MAC + ")", bSynced);
			}
		}

		public ArrayList GetSelectedPlayers()
		{
			ArrayList listSelected = new ArrayList();
			foreach (int nIndex in listPlayers.CheckedIndices)
			{
				listSelected.Add(m_listPlayers[nIndex]);
			}
			return listSelected;
		}

		private void InitializeComponent()
		{
			this.labelSync = new System.Windows.Forms.Label();
			this.listPlayers = new System.Windows.Forms.CheckedListBox();
			this.buttonOk = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			this.labelSync.Location = new System.Drawing.Point(12, 9);
			this.labelSync.Name = "labelSync";
			this.labelSync.Size = new System.Drawing.Size(268, 20);
			this.labelSync.Text = "Sync with:";
			this.listPlayers.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.listPlayers.CheckOnClick = true;
			this.listPlayers.IntegralHeight = false;
			this.listPlayers.Location = new System.Drawing.Point(12, 32);
			this.listPlayers.Name = "listPlayers";
			this.listPlayers.Size = new System.Drawing.Size(268, 150);
			this.listPlayers.TabIndex = 0;
			this.buttonOk.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.buttonOk.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOk.Location = new System.Drawing.Point(124, 192);
			this.buttonOk.Name = "buttonOk";
			this.buttonOk.Size = new System.Drawing.Size(75, 25);
			this.buttonOk.TabIndex = 1;
			this.buttonOk.Text = "Sync";
			this.buttonCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(205, 192);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(75, 25);
			this.buttonCancel.TabIndex = 2;
			this.buttonCancel.Text = "Cancel";
			this.AcceptButton = this.buttonOk;
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(292, 229);
			this.Controls.Add(this.labelSync);
			this.Controls.Add(this.listPlayers);
			this.Controls.Add(this.buttonOk);
			this.Controls.Add(this.buttonCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
			this.MinimumSize = new System.Drawing.Size(220, 180);
			this.Name = "OptionsSyncPopup";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Sync Players";
			this.ResumeLayout(false);
		}
	}
}
