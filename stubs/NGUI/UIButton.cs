// Stand-in for the NGUI UI library: UIButton. A click that UICamera delivers runs its onClick list
// while the button is enabled; normalSprite shows on the tween target's sprite.
using System.Collections.Generic;
using UnityEngine;

public class UIButton : MonoBehaviour
{
    public List<EventDelegate> onClick = new List<EventDelegate>();
    public GameObject tweenTarget;
    [SerializeField] private string m_NormalSprite;

    public string normalSprite
    {
        get { return m_NormalSprite; }
        set
        {
            m_NormalSprite = value;
            GameObject target = tweenTarget != null ? tweenTarget : gameObject;
            UISprite sprite = target.GetComponent<UISprite>();
            if (sprite != null)
                sprite.spriteName = value;
        }
    }

    void Awake()
    {
        if (tweenTarget == null)
            tweenTarget = gameObject;
    }

    void OnClick()
    {
        if (enabled)
            EventDelegate.Execute(onClick);
    }
}
