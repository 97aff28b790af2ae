/*
 * Shows one attack-target row in a list. Setting data fills the rank, nick and attack texts and
 * broadcasts the head image to children. A button click passes the current data to the static
 * onItemClick handler that all rows share.
 */
using UnityEngine;
using UnityEngine.UI;
using Holoville.HOTween;
using LitJson;

public class BadGuysItem : MonoBehaviour
{
    /// <summary>
    /// One static handler serves every row. OnItemClick calls it without a null check, so it must
    /// be assigned before a row holding data is clicked.
    /// </summary>
    public static UnityEngine.Events.UnityAction<AttackTargetData> onItemClick;
    public Text rank;
    public Text nick;
    public Text level;
    public Text attack;
    public Button button;
    AttackTargetData mData;

    void OnEnable()
    {
        // The listener is added on enable and removed on disable, so a row that is toggled never
        // holds it twice.
        button.onClick.AddListener(OnItemClick);
    }

    void OnDisable()
    {
        button.onClick.RemoveListener(OnItemClick);
    }

    void OnItemClick()
    {
        if (mData != null)
            onItemClick(mData);
    }

    public AttackTargetData data
    {
        get
        {
            return mData;
        }

        set
        {
            mData = value;
            if (mData != null)
            {
                // The rank text shrinks as the number gets more digits: rank 7 stays at 1, rank 42
                // becomes 0.88 and rank 150 becomes 0.7.
                Vector3 scale = Vector3.one;
                if (mData.rank < 10)
                    scale *= 1;
                else if (mData.rank < 100)
                    scale *= 0.88f;
                else
                    scale *= 0.7f;
                rank.transform.localScale = scale;
                rank.text = mData.rank.ToString();
                nick.text = mData.nick;
                attack.text = mData.attackCount.ToString();
			// A positive head id becomes a local path such as head/3. Otherwise headUrl is sent.
			gameObject.BroadcastMessage("updateData", Utils.Hash(
				"head", 
					mData.head > 0 ? "head/" + mData.head : mData.headUrl));
            }
        }
    }
}
