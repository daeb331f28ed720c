/*
 * Leaderboard list: enabling it requests ranking data from NetManager, and the callback rebuilds
 * every row from the JSON array in the response. Each entry supplies uuid, rank, clear_level,
 * title, portrait and name. The entry whose uuid matches the player also fills the player's own
 * rank and level fields.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class RankList : MonoBehaviour
{

    [SerializeField]
    private Sprite _gold;
    [SerializeField]
    private Sprite _silver;
    [SerializeField]
    private Sprite _copper;
    [SerializeField]
    private Sprite _iron;
    [SerializeField]
    private GameObject _itemPrefab;
    [SerializeField]
    private GameObject _memptyPrefab;
    [SerializeField]
    private Text _myRank;
    [SerializeField]
    private Text _myLevel;

    /// <summary>
    /// Rank of the previous entry, used to detect gaps in the ranking.
    /// </summary>
    int _preRank;

    private void OnEnable()
    {
        NetManager.instance.GetRank(UpdateList);
    }

    public void UpdateList(WWW www)
    {
       // An empty response leaves the current rows in place.
       if( string.IsNullOrEmpty(www.text))
        {
            return;
        }
        //清空
        for (int i = 0; i < transform.childCount; i++)
        {
            // Destroy is deferred to frame end, so childCount stays fixed while this loop visits
            // every old child.
            var child = transform.GetChild(i).gameObject;
            Destroy(child);
        }

        _preRank = 0;
        //添加
        JsonData data = JsonMapper.ToObject(www.text);
        //遍历显示JsonData 
        for (int i = 0;i < data.Count; i++)
        {
            if(InfoCenter.instance._playerInfo._UUID == (string)data[i]["uuid"])
            {
                _myRank.text = ((int)data[i]["rank"]).ToString();
                _myLevel.text = ((int)data[i]["clear_level"]).ToString();
            }
            int rank = (int)data[i]["rank"];
            // A jump past the next rank inserts one empty row, whatever the gap size. After rank
            // 2, rank 5 gives 4 > 2 and one spacer; a first entry of rank 1 gives 0 > 0 and none.
            if(rank - 1 > _preRank)
            {
                GameObject emptyRow = GameObject.Instantiate(_memptyPrefab.gameObject);
                emptyRow.transform.SetParent(transform, false);
            }
            _preRank = rank;
            string name = (string)data[i]["name"];
            int level = (int)data[i]["clear_level"];
            int titleId = (int)data[i]["title"];
            string headImage = (string)data[i]["portrait"];
            string title = RecordManager.instance.GetTitle(titleId);
            GameObject go = GameObject.Instantiate(_itemPrefab.gameObject);
            RankItem item = go.GetComponent<RankItem>();
            item.SetCountent(name, title, rank, level.ToString(), headImage, GetFrame(rank));
            go.transform.SetParent(transform, false);
        }
    }

    /// <summary>
    /// Ranks 1, 2 and 3 get the gold, silver and copper frames; every other value, including 0 or
    /// negatives, gets iron.
    /// </summary>
    public Sprite GetFrame(int rank)
    {
        if (rank == 1)
        {
            return _gold;
        }
        else if(rank == 2)
        {
            return _silver;
        }
        else if (rank == 3)
        {
            return _copper;
        }
        else
        {
            return _iron;
        }
    }
}
