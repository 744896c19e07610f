/*
 * Shows up to 100 event log entries of one type, newest first, as cloned rows under a grid that
 * Start caches.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UI_Record : MonoBehaviour
{
    public Transform thisUI;

    Transform record_list;

    int recordType;
    List<string> recordlist = new List<string>();
    public void OpenWindow(int record_type)
    {
        recordlist = new List<string>();
        recordType = record_type;
        DealWithData();
        LoadData();
        thisUI.gameObject.SetActive(true);
    }

    public void CloseWindow()
    {
        thisUI.gameObject.SetActive(false);
        DealWithData();
    }

    void LoadData()
    {
        // EventRecord and EventRecordType are parallel lists, so index i gives both the text and
        // the type. Walking backwards puts the latest entries first: five records of types
        // 1,2,1,1,2 filtered to type 1 yield entries 3, 2 and 0.
        for(int i = GameData.Player.EventRecord.Count - 1; i >= 0; i--)
        {
            if(GameData.Player.EventRecordType[i] == recordType)
            {
                recordlist.Add(GameData.Player.EventRecord[i]);
            }
            // Stops once 100 matches are collected, so older entries beyond that are not shown.
            if (recordlist.Count >= 100) break;
        }

        for(int i = 0; i< recordlist.Count; i++)
        {
            Transform transform1 = Instantiate(record_list.Find("child"));
            transform1.SetParent(record_list, false);
            // Row IDs count up from zero and are never -99, so DealWithData removes them on the
            // next open or close.
            transform1.GetComponent<OptionData>().ID = i;
            transform1.Find("record").GetComponent<Text>().text = recordlist[i];
            transform1.gameObject.SetActive(true);
        }
    }

    void DealWithData()
    {
        foreach (Transform transform in record_list)
        {
            int ID = transform.GetComponent<OptionData>().ID;
            if (ID != -99)
            {
                Destroy(transform.gameObject);
            }
        }
    }


    void Start()
    {
        record_list = thisUI.Find("img_back/scroll/grid");
    }

    // Update is called once per frame
    void Update()
    {

    }
}
