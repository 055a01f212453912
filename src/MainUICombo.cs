/*
 * Shows the current combo count from the main manager's MainInfo each frame, hiding the display
 * while the combo is 0.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainUICombo : MonoBehaviour
{	
    public Text m_ComboText;
    public GameObject m_ComboObj;

    // Use this for initialization
    void Awake()
    {
        m_ComboObj = gameObject.transform.FindChild("null").gameObject;
        m_ComboText = m_ComboObj.transform.FindChild("Text").gameObject.GetComponent<Text>();
    }
    
    // Update is called once per frame
    void Update()
    {
        MainInfo info = Singleton<MainManager>.GetInstance().GetMainInfo();
        // Polled every frame, so MainManager's singleton and its MainInfo must exist.
        if ( info.ComboCont == 0 )
        {
            m_ComboObj.SetActive(false);
        }
        else
        {
            m_ComboObj.SetActive(true);
            m_ComboText.text = (info.ComboCont).ToString();
        }
    }
}
