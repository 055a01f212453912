/*
 * Spawns one car prefab picked by model list and color. Type buttons switch the list through
 * ChengeList, which shows only as many color buttons as the list has and resets the color. Color
 * buttons set the index, and the create button replaces the previously spawned car.
 */
using UnityEngine;
using UnityEngine.UI;

public class CarViewer2Main : MonoBehaviour
{
    [SerializeField]
    CarList[] m_CarLists;
    [SerializeField]
    Button[] m_TypeBtn;
    [SerializeField]
    Button[] m_ColorBtn;
    [SerializeField]
    Button m_CreateBtn;
    [SerializeField]
    Text m_CreateBtnTxt;

    [System.Serializable]
    class CarList
    {
        public GameObject[] m_CarList;
    }

    int m_Car;
    int m_Color;
    GameObject[] m_List;
    GameObject m_CarObj;

    private void Awake()
    {
        //型番ボタン
        for (int i = 0; i < 10; i++)
        {
            int btnnum = i;
            // Each iteration copies i into btnnum so every listener keeps its own index; both
            // loops expect at least 10 buttons in each array.
            m_TypeBtn[i].onClick.AddListener(() => { ChengeList(btnnum); });
        }
        //色ボタン
        for (int i = 0; i < 10; i++)
        {
            int btnnum = i;
            m_ColorBtn[i].onClick.AddListener(() => { m_Color = btnnum ; });
        }
        //実行ボタン
        m_CreateBtn.onClick.AddListener(() => { Create(); });

        m_CarObj = null;
        m_Car = 0;
        m_Color = 0;

        ChengeList(m_Car);
    }

    private void Update()
    {
        // Shows the selection 1-based, so car 2 with color 0 reads "Create 3-1".
        m_CreateBtnTxt.text = "Create "+(m_Car + 1).ToString() + "-" + (m_Color + 1).ToString();

    }

    /// <summary>
    /// 車のリストを切り替え
    /// </summary>
    void ChengeList(int num)
    {
        m_List = m_CarLists[num].m_CarList;
        //ボタンを表示/非表示
        for (var i = 0; i < m_List.Length; i++)
        {
            m_ColorBtn[i].gameObject.SetActive(true);
        }
        // Hides the color buttons past the list's length, so a list of 4 prefabs leaves buttons 4
        // through 9 hidden; lists must hold at most 10 prefabs to match the button array.
        for (var i = m_List.Length; i < 10; i++)
        {
            m_ColorBtn[i].gameObject.SetActive(false);
        }

        m_Car = num;
        m_Color = 0;
    }

    /// <summary>
    /// 作成
    /// </summary>
    void Create()
    {
        //前回の車を削除
        if (m_CarObj != null)
        {
            Object.Destroy(m_CarObj);
        }
        Vector3 pos = new Vector3(0, 1.5f, 0);
        Quaternion rot = Quaternion.Euler(new Vector3(8, 230, 15));
        m_CarObj = Instantiate(m_List[m_Color], pos, rot);
    }

}
