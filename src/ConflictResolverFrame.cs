using UnityEngine;
using TalnoRa.UI;
using UnityEngine.UI;

    /// <summary>
    /// UIFrame used to handle choices for which local datasave to use if offline conflicts with online cloud save datasave.
    /// </summary>
	public class ConflictResolverFrame : ScalingFrame, IModal
        {

        /// <summary>
        /// Choice the Modal frame is confirming.
        /// </summary>
		public enum ConflictMode
		{
			/// <summary>
			/// The values start at 1, so default(ConflictMode) matches neither choice, and the
			/// field is set to UseLocal explicitly.
			/// </summary>
			UseLocal = 1,
			UseOnline = 2,
		}

		//Display
		public Text localTimestamp;
		public Text localCoins;
        public Text localGems;
		public Text localDays;

		public Text cloudTimestamp;
		public Text cloudCoins;
        public Text cloudGems;
		public Text cloudDays;

		PlayerSaveData localData;
		PlayerSaveData cloudData;

		ConflictMode modeChoice = ConflictMode.UseLocal;

		//Modal prompts
		public ChoiceModal resolveModal;
		public BasicModal confirmModal;

		public delegate void Callback(bool didConfirm);
		protected Callback callback;

        /// <summary>
        /// Close the frame and hide the blurred background.
        /// </summary>
        public override void DidPressBack()
		{
			base.DidPressBack();

			PPFrameManager.Instance.HideCurrent();
			GameObject go = GameObject.FindGameObjectWithTag("BlurBackground");
			if (go != null && go.GetComponent<BlurShaderPanel>() != null)
			{
				go.GetComponent<BlurShaderPanel>().HideBlur();
			}
		}

        /// <summary>
        /// Keep the local data and close the frame.
        /// </summary>
        public void CloseAndKeep()
		{
			// The keep callback runs before the frame hides, so the choice is reported even when
			// the player backs out.
			DidPressKeep();
			DidPressBack();
		}

        /// <summary>
        /// Data source for each save game.
        /// </summary>
        /// <param name="localData">Source.</param>
        /// <param name="cloudData">Source.</param>
        /// <param name="callback">Continuation performed after choice.</param>
		public void SetData(PlayerSaveData localData, PlayerSaveData cloudData, Callback callback)
		{
			this.localData = localData;
			this.cloudData = cloudData;
			this.callback = callback;

			localTimestamp.text = localData.DataTimestamp.ToString();
			// Totals are cast to int before they are abbreviated, so fractional coins are
			// truncated for display.
			localCoins.text = Balance.AbbreviateCoins((int)localData.CurrentCoins);
            localGems.text = Balance.AbbreviateCoins((int)localData.CurrentGems);
			localDays.text = localData.GetAllDaysCompleted().ToString();

			cloudTimestamp.text = cloudData.DataTimestamp.ToString();
			cloudCoins.text = Balance.AbbreviateCoins((int)cloudData.CurrentCoins);
			cloudGems.text = Balance.AbbreviateCoins((int)cloudData.CurrentGems);
            cloudDays.text = cloudData.GetAllDaysCompleted().ToString();

			// Both modals report back to this frame through DidCloseModal and DidPressConfirm.
			resolveModal.modalDelegate = this;
			confirmModal.modalDelegate = this;

			// Both prompts start hidden. AskKeep or AskOverwrite opens the first one.
			resolveModal.gameObject.SetActive(false);
			confirmModal.gameObject.SetActive(false);
		}

        /// <summary>
        /// Ask player with a ChoiceModal if they would like to keep the local data or not.
        /// </summary>
		public void AskKeep()
		{
			// The mode is saved here because the shared resolveModal's confirm handler reads it to
			// know which choice the player made.
			modeChoice = ConflictMode.UseLocal;
			resolveModal.gameObject.SetActive(true);
			resolveModal.SetLocalizedString("Sync.Confirm.Title", "Sync.Message.Keep.Full", "FacebookSync.Confirm", "Game.ExitNo");
			confirmModal.gameObject.SetActive(false);

		}

        /// <summary>
		/// Ask player with a ChoiceModal if they would like to wipe the local data and overwrite with online data.
        /// </summary>
		public void AskOverwrite()
		{
			modeChoice = ConflictMode.UseOnline;
			resolveModal.gameObject.SetActive(true);
			resolveModal.SetLocalizedString("Sync.Confirm.Title", "Sync.Message.Overwrite.Full", "FacebookSync.Confirm", "Game.ExitNo");
			confirmModal.gameObject.SetActive(false);
		}

        /// <summary>
        /// Confirm choice to player with BasicModal.
        /// </summary>
        /// <param name="messageKey">Localization key for message. Should be UI title.</param>
		public void ConfirmedResolve(string messageKey)
		{
			resolveModal.gameObject.SetActive(false);
			confirmModal.gameObject.SetActive(true);
			confirmModal.SetLocalizedString(null, messageKey, "Button.OK!");
		}

        /// <summary>
        /// Accept local data.
        /// </summary>
		public void DidPressKeep()
		{
			callback(true);
		}

        /// <summary>
        /// Wipe local data and overwrite with online data.
        /// </summary>
		public void DidPressOverwrite()
		{
			callback(false);
		}

        /// <summary>
        /// Closing the ChoiceModal hides both modals.
        /// </summary>
        /// <param name="obj">Calling Modal.</param>
		public void DidCloseModal(BasicModal obj)
		{
			// Closing confirmModal leaves both modals as they are. Only the resolve prompt can
			// close both.
			if (obj == resolveModal)
			{
				resolveModal.gameObject.SetActive(false);
				confirmModal.gameObject.SetActive(false);
			}
		}

        /// <summary>
        /// Confirm either to overwrite data or keep the local dataset.
        /// </summary>
        /// <param name="obj">Calling Modal.</param>
		public void DidPressConfirm(BasicModal obj)
		{
			if (obj == resolveModal)
			{
                // The callback fires first, then the success message shows. Pressing OK on that
                // message leaves the frame and loads MapScene.
                if (modeChoice == ConflictMode.UseLocal)
                {
                    DidPressKeep();
                    ConfirmedResolve("Sync.Success.Message");
                }
                else if (modeChoice == ConflictMode.UseOnline)
                {
                    DidPressOverwrite();
                    ConfirmedResolve("Sync.Success.Title");
                }
			}
            else if (obj == confirmModal)
            {
                DidPressBack();
                PPFrameManager.Instance.NavigateToScene("MapScene");
            }
		}
	}
