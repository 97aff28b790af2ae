using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A list that asks its owner for a row per index and hands the rows back when it is cleared.
/// </summary>
public class VirtualList : MonoBehaviour
{
    public Func<int, Transform> requestItem;
    public Action<Transform, int> releaseItem;
    // Released rows are also hidden.
    public bool deactiveRelease;
    List<Transform> items = new List<Transform>();
    int mItemCount;

    public int itemCount
    {
        get { return mItemCount; }
        set
        {
            ClearList();
            mItemCount = value;
            for (int i = 0; i < value; i++)
            {
                Transform item = requestItem(i);
                items.Add(item);
                if (item != null)
                    item.SetParent(transform, false);
            }
        }
    }

    public void ClearList()
    {
        for (int i = 0; i < items.Count; i++)
        {
            if (items[i] == null)
                continue;
            releaseItem(items[i], i);
            if (deactiveRelease)
                items[i].gameObject.SetActive(false);
        }
        items.Clear();
        mItemCount = 0;
    }
}
