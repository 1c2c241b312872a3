/*
 * Switches the garage TV between the football and lottery objects, keeping exactly one active; a
 * request for the programme already showing does nothing.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

public class GarageTVController : Singletone<GarageTVController>
{
    public GameObject Football;
    
    public GameObject Lottery;

    private TVProgramme Current;
    
    public void ShowProgramme (TVProgramme tv)
    {
    	// Current starts at the enum's default value, so a first request for that value returns
    	// without touching either object.
    	if (Current == tv)
    		{
    			return;
   			}
    		
    	Current = tv;

		if (tv == TVProgramme.lottery)
		{
			ShowLottery ();
		}
		else
		{
			ShowFootball ();
		}
    }
    
    private void ShowLottery ()
	{
		Football.SetActive (false);
		Lottery.SetActive (true);
	}
    
    private void ShowFootball ()
	{
		Football.SetActive (true);
		Lottery.SetActive (false);
	}
}
