using SmartLocalization.Editor;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The save conflict, Facebook, get-save and quest reward frames. The Facebook frame also holds
/// the older cloud-save service (PlayfabManager) with its login button (FacebookLogin), and the
/// loading indicator that the Facebook and get-save frames turn on and off.
/// </summary>
public static class Cloud
{
	public static void Register()
	{
		// These names must match the ones SetFramePrefabs looks up below.
		Prefabs.Register("ConflictResolverFrame", ConflictResolverFrame);
		Prefabs.Register("FacebookFrame", FacebookFrame);
		Prefabs.Register("GetSaveFrame", GetSaveFrame);
		Prefabs.Register("GoogleQuestRewardFrame", GoogleQuestRewardFrame);
	}

	public static void SetFramePrefabs(PPFrameManager manager)
	{
		manager.conflictResolverPrefab = Prefabs.Get("ConflictResolverFrame");
		manager.facebookFramePrefab = Prefabs.Get("FacebookFrame");
		manager.getSavePrefab = Prefabs.Get("GetSaveFrame");
		manager.questRewardFramePrefab = Prefabs.Get("GoogleQuestRewardFrame");
	}

	static GameObject ConflictResolverFrame()
	{
		GameObject go = Build.Prefab("ConflictResolverFrame");
		ConflictResolverFrame frame = Build.Frame<ConflictResolverFrame>(go, "CONFLICTRESOLVERFRAME");
		Build.Label(go, "conflictMessage", "Sync.Conflict.Message");
		Build.Label(go, "localTitle", "Sync.Local");
		Build.Label(go, "cloudTitle", "Sync.Cloud");
		// Each label goes on its button's object, not on the frame's.
		Build.Label(Build.Button(go, frame, "AskKeep").gameObject, "keepText", "Sync.Keep");
		Build.Label(Build.Button(go, frame, "AskOverwrite").gameObject, "overwriteText", "Sync.Overwrite");
		// CloseAndKeep gets no label of its own.
		Build.Button(go, frame, "CloseAndKeep");

		GameObject resolve = Build.Child(go, "resolveModal");
		ChoiceModal choice = resolve.AddComponent<ChoiceModal>();
		// Both modals get empty title and description texts here.
		Build.Set(choice, "title", Build.LabelText(resolve, "resolveTitle", ""));
		Build.Set(choice, "description", Build.LabelText(resolve, "resolveDescription", ""));
		Button yes = Build.Button(resolve, choice, "Confirm");
		// The choice modal has confirm and close buttons; the message modal below has only
		// confirm.
		choice.confirmButton = yes.gameObject;
		Build.Set(choice, "buttonText", Build.LabelText(yes.gameObject, "resolveYesText", ""));
		Button no = Build.Button(resolve, choice, "Close");
		choice.closeButton = no.gameObject;
		Build.Set(choice, "button2Text", Build.LabelText(no.gameObject, "resolveNoText", ""));
		frame.resolveModal = choice;

		GameObject confirm = Build.Child(go, "confirmModal");
		BasicModal message = confirm.AddComponent<BasicModal>();
		Build.Set(message, "title", Build.LabelText(confirm, "confirmTitle", ""));
		Build.Set(message, "description", Build.LabelText(confirm, "confirmDescription", ""));
		Button ok = Build.Button(confirm, message, "Confirm");
		message.confirmButton = ok.gameObject;
		Build.Set(message, "buttonText", Build.LabelText(ok.gameObject, "confirmOkText", ""));
		frame.confirmModal = message;
		return Build.Done(go);
	}

	static GameObject FacebookFrame()
	{
		GameObject go = Build.Prefab("FacebookFrame");
		FacebookFrame frame = Build.Frame<FacebookFrame>(go, "FACEBOOKFRAME");
		// The cloud-save service sits on the Facebook frame's object, so it is created with that
		// frame.
		go.AddComponent<PlayfabManager>();
		Build.Label(go, "facebookMessage", "Facebook.Message");
		Build.Label(Build.Button(go, frame, "DidPressFacebookLogin").gameObject, "connectText", "Facebook.Connect");
		Build.Button(go, frame, "DidPressBack");

		frame.errorModal = Build.Child(go, "errorModal");
		frame.errorText = Build.Text(frame.errorModal, "errorText");

		FacebookLogin login = go.AddComponent<FacebookLogin>();
		// Frame and login component share one error modal and one error text.
		login.parentFrame = frame;
		login.errorModal = frame.errorModal;
		login.errorText = frame.errorText;
		// The frame and the login component each get their own login button.
		Build.Button(go, login, "LoginToFacebook");

		Store.Indicator(go);
		return Build.Done(go);
	}

	static GameObject GetSaveFrame()
	{
		GameObject go = Build.Prefab("GetSaveFrame");
		GetSaveFrame frame = Build.Frame<GetSaveFrame>(go, "GETSAVEFRAME");
		frame.messageText = Build.Label(go, "messageText", "");
		// Close and continue both call ButtonConfirm; only their labels differ.
		frame.closeButton = Build.Button(go, frame, "ButtonConfirm").gameObject;
		Build.Label(frame.closeButton, "closeText", "Button.OK!");
		frame.continueButton = Build.Button(go, frame, "ButtonConfirm").gameObject;
		Build.Label(frame.continueButton, "continueText", "FacebookSync.Confirm");
		frame.cancelButton = Build.Button(go, frame, "ButtonCancel").gameObject;
		Build.Label(frame.cancelButton, "cancelText", "Game.ExitNo");
		return Build.Done(go);
	}

	static GameObject GoogleQuestRewardFrame()
	{
		GameObject go = Build.Prefab("GoogleQuestRewardFrame");
		GoogleQuestRewardFrame frame = Build.Frame<GoogleQuestRewardFrame>(go, "GOOGLEQUESTREWARDFRAME");
		Build.Label(go, "questRewardTitle", "GoogleQuest.Reward");

		GameObject prizeGo = Build.Child(go, "QuestPrize");
		QuestPrize prize = prizeGo.AddComponent<QuestPrize>();
		// Field names are the currency plus Row or Text, e.g. rubyRow and rubyText, so QuestPrize
		// needs matching fields.
		foreach (string currency in new[] { "coin", "ruby", "sapphire", "eventDrop" }) {
			GameObject row = Build.Child(prizeGo, currency + "Row");
			Build.Set(prize, currency + "Row", row);
			Build.Set(prize, currency + "Text", Build.Text(row, currency + "Text"));
		}
		Build.Set(frame, "questPrize", prize);

		Button collect = Build.Button(go, frame, "ReceiveReward");
		// A second persistent listener, so collecting the reward also calls DidPressBack.
		collect.onClick.AddPersistentListener(frame, "DidPressBack");
		Build.Label(collect.gameObject, "collectText", "DailyReward.Collect");
		return Build.Done(go);
	}
}
