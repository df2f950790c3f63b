/*
 * Instantiates the menu prefab at the origin and caps its UIRoot maximum height at 1024 when the
 * information service reports an iPad, or when no such service is registered.
 */
using UnityEngine;
using Dalrovik.Platform;
using Dalrovik.Platform.Core;

public class MenuBuilder : MonoBehaviour {
	
	public GameObject menu_system_prefab;

	// Use this for initialization
	void Start () {
		
		GameObject menu = Object.Instantiate(menu_system_prefab, Vector3.zero, Quaternion.identity) as GameObject;
		bool is_ipad = true;
		
		IInformationService iis = ServiceRegistry.GetService<IInformationService>();
		if(iis != null)
		{
			iis.Query("hw.ios.is_ipad", out is_ipad);
		}
		
		if(is_ipad)
			menu.GetComponent<UIRoot>().maximumHeight = 1024;
	}
	
}
