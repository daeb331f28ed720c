/*
 * Builds the share reward panel each time it is enabled, and grants the rewards when the player
 * confirms. OnEnable clears the container first. If ShareManager allows sharing, it lists record 1
 * of the ShareReward table, plus record 0 while the player's share count is below one. Otherwise
 * it shows a countdown to the next allowed share. GetRward repeats the same check, grants the
 * matching rewards, raises the share count, sets a one-hour cooldown, saves and hides the panel.
 * Awake must load the table before either runs.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class ShareResult : MonoBehaviour
{

	[SerializeField]
	private GameObject _rewardContent;
	[SerializeField]
	private GameObject _shareWarning;
	[SerializeField]
	private Text _title;
	[SerializeField]
	private Text _bottonText;
	[SerializeField]
	private GameObject _root;

	ConfigTable _shareTable;

	// Use this for initialization
	void Awake ()
	{
		_shareTable = ConfigCenter.instance.GetConfigTable("ShareReward");
	}


	void OnEnable(){
		// Destroy is deferred to the end of the frame, so children stay in place while this loop
		// indexes them, and stale entries from the last opening are removed.
		for (int i = 0; i < _root.transform.childCount; ++i) {
			GameObject obj = _root.transform.GetChild(i).gameObject;
			Destroy(obj);
		}


		if (ShareManager.instance.CheckCanShare ()) {
			if(InfoCenter.instance._playerInfo._shareTimes < 1){
				ConfigRecord record = _shareTable.GetRecord(0);
				GameObject obj = GameObject.Instantiate(_rewardContent) as GameObject;
				ShareReward sr = obj.GetComponent<ShareReward>();
				sr.SetContent(RecordManager.instance.FindIconByRewardType((RewardType)record.GetInteger("reward_type")),ShareManager.instance.GetRewardString((RewardType)record.GetInteger("reward_type"), record.GetInteger("reward_param")));
				obj.transform.SetParent(_root.transform, false);
			}

			ConfigRecord rec = _shareTable.GetRecord(1);
			GameObject obj1 = GameObject.Instantiate(_rewardContent) as GameObject;
			ShareReward sr1 = obj1.GetComponent<ShareReward>();
			sr1.SetContent(RecordManager.instance.FindIconByRewardType((RewardType)rec.GetInteger("reward_type")),ShareManager.instance.GetRewardString((RewardType)rec.GetInteger("reward_type"), rec.GetInteger("reward_param")));
			obj1.transform.SetParent(_root.transform, false);
			_bottonText.text = StringConst.shareGet;
			_title.text = StringConst.shareSuccess;
		} else {
			TimeSpan timeSpan = InfoCenter.instance._playerInfo._nextShareTime - DateTime.Now;
			// Days are left out and the parts are not padded, so 1 h 5 min 9 s left reads 1:5:9.
			string timeLeft = timeSpan.Hours +":"+timeSpan.Minutes +":"+timeSpan.Seconds;
			string totalString = StringConst.shareWarning +timeLeft;
			GameObject obj = GameObject.Instantiate(_shareWarning) as GameObject;
			ShareWaring sc = obj.GetComponent<ShareWaring>();
			sc.SetText(totalString);
			obj.transform.SetParent(_root.transform, false);
			_title.text = StringConst.shareHint;
			_bottonText.text = StringConst.shareOk;
		}

	}

	public void ColseShare(){
		gameObject.SetActive (false);
	}

	public void GetRward(){
		if (ShareManager.instance.CheckCanShare ()) {
			//給獎勵
			if(InfoCenter.instance._playerInfo._shareTimes < 1){
				ConfigRecord record = _shareTable.GetRecord(0);
				BonusManager.instance.GainSpecialReward((RewardType)record.GetInteger("reward_type"), record.GetInteger("reward_param"));
			}
			ConfigRecord rec = _shareTable.GetRecord(1);			
			BonusManager.instance.GainDiamondReward(rec.GetInteger("reward_param"));
			InfoCenter.instance._playerInfo._shareTimes++;
			//分享後有1小時不能再分享
			InfoCenter.instance._playerInfo._nextShareTime = DateTime.Now.AddHours(1);
			InfoCenter.instance._playerInfo.Save();
		}
		// Closing runs whether or not a reward was granted, so the button also dismisses the
		// cooldown warning.
		ColseShare ();
	}
}
