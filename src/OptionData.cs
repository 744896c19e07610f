/*
 * Tags a list entry object with a numeric ID.
 */
using UnityEngine;

// 列表项数据，ID为-99的是模板
public class OptionData : MonoBehaviour
{
    public int ID;
}
