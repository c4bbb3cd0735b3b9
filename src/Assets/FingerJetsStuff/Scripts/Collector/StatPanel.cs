using System.Linq;
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class StatPanel : MonoBehaviour
{
    public Transform rowParent;
    public Transform RowPrefab;
    public StatRow[] rows;

    // Start is called before the first frame update
    void Start()
    {
        InitTable();
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    
    private void InitTable()
    {
        var keys = StatsHandler.StatInfo
            .Where(kvp => kvp.Value.SortOrder >= 0)
            .OrderBy(kvp => kvp.Value.SortOrder)
            .Select(kvp => kvp.Key)
            .ToList();

        var n = keys.Count;
        
        WipeRows();
        SpawnRows(n);
        for (var i = 0; i < n; i++)
        {
            rows[i].Key = keys[i];
            rows[i].UpdateDeets();
        }
    }

    public void WipeRows()
    {
        int N = rowParent.transform.childCount;
        for(int k = N -1;k >= 0;k--)
        {
            Destroy(rowParent.transform.GetChild(k).gameObject);
        }
    }

    public void SpawnRows(int n)
    {
        rows = new StatRow[n];
        for (var i = 0; i < n; i++)
        {
            var row = Instantiate(RowPrefab, Vector3.zero, Quaternion.identity, rowParent.transform);
            rows[i] = row.GetComponent<StatRow>();
        }
    }
}
