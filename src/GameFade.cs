/*
 * Runs a persistent full-screen fade on a single image. The static In and Out calls reset the
 * timer, set the starting alpha and show the image. Update then sets alpha from the timer each
 * frame. When the timer ends, the image stays shown only after an Out, so the screen stays
 * covered. Callers such as the scene manager poll IsEnd to learn when a fade is over.
 */
using UnityEngine;

public class GameFade : Singleton<GameFade>
{
    public const float DEFAULT_FADE_SEC = 0.1f;

    private enum FadeType
    {
        None = 0,
        In,
        Out,
    }

    private CommonTimer     m_Timer;
    private FadeType        m_Type;
    private UnityEngine.UI.Image   m_Image;
   
    /// <summary>
    /// Without an image, reads return black and writes are dropped, so fade calls don't fail before
    /// the canvas exists.
    /// </summary>
    private Color fadeColor
    {
        get
        {
            if(m_Image == null)
            {
                return Color.black;
            }
            return m_Image.color;
        }
        set
        {
            if(m_Image == null)
            {
                return;
            }
            m_Image.color = value;
        }
    }

    private void SetFadeActive(bool tf)
    {
        if(m_Image == null)
        {
            return;
        }
        m_Image.gameObject.SetActive(tf);
    }

    protected override void Awake()
    {
        base.Awake();
        DontDestroyOnLoad();
        m_Type = FadeType.None;
        m_Timer = new CommonTimer();
        GameObject obj = Resources.Load<GameObject>("Game/GameFadeCanvas");
        GameObject fade = Util.Instantiate(obj, transform);
        // The true argument finds the Image even on an inactive object.
        m_Image = fade.GetComponentInChildren<UnityEngine.UI.Image>(true);
        
        SetFadeActive(false);
    }

    void Update()
    {
        if(m_Type == FadeType.None)
        {
            return;
        }

        m_Timer.Update();
        Color col = fadeColor;
        if(m_Type == FadeType.In)
        {
            // In has just set alpha to 1 and Out has set it to 0; from then on alpha takes the
            // matching timer value each frame.
            col.a = m_Timer.GetInvNrmSec();
        }
        else if(m_Type == FadeType.Out)
        {
            col.a = m_Timer.GetNrmSec();
        }
        fadeColor = col;

        if(m_Timer.IsEnd())
        {
            SetFadeActive(m_Type == FadeType.Out);
            m_Type = FadeType.None;
        }
    }

    public static void In(float sec = DEFAULT_FADE_SEC)
    {
        GameFade inst = GetInstance();
        inst.m_Timer.Init(sec);
        Color col = inst.fadeColor;
        col.a = 1.0f;
        inst.fadeColor = col;
        inst.m_Type = FadeType.In;
        inst.SetFadeActive(true);
    }
    
    public static void Out(float sec = DEFAULT_FADE_SEC)
    {
        GameFade inst = GetInstance();
        inst.m_Timer.Init(sec);
        Color col = inst.fadeColor;
        col.a = 0.0f;
        inst.fadeColor = col;
        inst.m_Type = FadeType.Out;
        inst.SetFadeActive(true);
    }

    public static bool IsEnd()
    {
        GameFade inst = GetInstance();
        return inst.m_Timer.IsEnd();
    }

    /// <summary>
    /// The whole color, alpha included, is replaced. During a fade, Update keeps the new RGB but
    /// overwrites alpha.
    /// </summary>
    public static void SetFadeColor(Color col)
    {
        GameFade inst = GetInstance();
        inst.fadeColor = col;
    }
}
