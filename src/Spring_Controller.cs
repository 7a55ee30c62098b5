using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Spring_Controller : MonoBehaviour {
	private List<GameObject> m_pChild = new List<GameObject>();


	/// <summary>
	/// Drag distance, in scaled units, that advances one page.
	/// </summary>
	const float PAGE_SIZE = 500.0f;

	private float m_fMove = 0;

	public int m_iPage = 0;
	private int m_iMaxPage = 0;

	CBFuncToObject m_pCollback = null;

	/// <summary>
	/// Resets state, hooks press and drag on every listener, then snaps to _startPage; _MaxPage
	/// should not exceed the listener count.
	/// </summary>
	public void Init(List<UIEventListener> _p,CBFuncToObject _cb,int _MaxPage ,int _startPage = 0)
	{
		m_fMove = 0;
		m_iPage = 0;
		m_iMaxPage =0;

		m_pChild.Clear();

		for(int i=0; i<_p.Count ; ++i)
		{
			_p[i].onPress += ScrollPress;
			_p[i].onDrag += ScrollDreg;
			m_pChild.Add(_p[i].gameObject);
		}

		m_iMaxPage = _MaxPage;

		m_pCollback = _cb;
		 // Preloads a drag of _startPage pages so the release below lands there, e.g. start 2
		 // gives move -1000, page 2 (PAGE_SIZE units, into which ScrollDreg scales each drag).
		 m_fMove= -PAGE_SIZE;
		 m_fMove*= _startPage;
		 Debug.Log(m_fMove);
		 // A null object with false acts as a release, so the snap and callback run at once.
		 ScrollPress(null,false);
	}

	void MovePage(int _page)
	{
		float y= this.transform.localPosition.y;
		float _x = - ( 1080 * _page);
		Vector3 _vec = new Vector3(_x,y,0);

		Debug.Log(_page);
		SpringPanel.Begin(this.gameObject,_vec,4);
		
		// Indexes m_pChild by page, so a page past the listener count throws here.
		m_pCollback(m_pChild[_page]);
    }

	void ScrollPress(GameObject _obj ,bool _press)
    {
		Debug.Log("ScrollPress");
        if(!_press)
        {
			// Drags under one page truncate to zero and snap back; leftward drag is negative and
			// advances.
			m_iPage += (int)((-m_fMove / PAGE_SIZE));

             if(m_iPage >= m_iMaxPage)
             {
                 m_iPage = m_iMaxPage-1;
             }
            
			if(m_iPage <0)
			{
				m_iPage = 0;
			}

             MovePage(m_iPage);
             // Cleared so the next gesture starts from the new page.
             m_fMove = 0;
        }
    
    }

	void ScrollDreg(GameObject _obj ,Vector2 _vec)
    {  
        m_fMove += _vec.x * LobbyMain.m_ScrRes.x;
    }
}
