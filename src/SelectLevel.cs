/*
 * Clicking the centred item opens its level through the menu relay. Clicking any other item only
 * centres it.
 */
using UnityEngine;

public class SelectLevel : MonoBehaviour {

    public MenuRelay m_menu_relay;
    public UICenterOnChild m_center_parent;

    public string level_name;

	public void OnClick () {

        if (m_center_parent.centeredObject == gameObject)
        {
            m_menu_relay.GoToLevel(level_name);
        }
        else
        {
            m_center_parent.CenterOn(this.transform);
        }
	}
}
