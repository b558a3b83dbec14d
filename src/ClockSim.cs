/*
 * Rotates the hour and minute hand objects to the system clock every 0.6 seconds (0.01 minutes),
 * and when the hour changes runs a coroutine that fires the Animator's cuckoo trigger once per
 * hour on a twelve-hour count, skipping it if a run is still going.
 */
using System;
using System.Collections;
using UniRx;
using UnityEngine;

public class ClockSim : MonoBehaviour
{
    public GameObject hour;
    public GameObject minutes;
    private bool cuckooShown = false;
    private int lastHour;
    void Start()
    {
	    lastHour = DateTime.Now.Hour;
	    SetTime();
	    
	    Observable.Interval(TimeSpan.FromMinutes(0.01))
		    .Subscribe(l =>
		    {
			    SetTime();
		    }).AddTo(this);
    }

    void SetTime()
    {
	    var now = DateTime.Now;
	    // Each hour is 30 degrees and each minute adds half a degree by integer division, so 14:45
	    // gives 14*30 + 22 = 442.
	    hour.transform.localEulerAngles = new Vector3(0, 0, now.Hour * 30 + now.Minute / 2);
	    minutes.transform.localEulerAngles = new Vector3(0, 0, now.Minute * 6);

	    if (lastHour != now.Hour)
	    {
		    var hr = now.Hour % 12;
		    hr = hr == 0 ? 12 : hr;
		    StartCoroutine(ShowCuckoo(hr));
		    lastHour = now.Hour;
	    }
    }

    IEnumerator ShowCuckoo(int count)
    {
	    if (cuckooShown)
	    	yield break;
	    
	    cuckooShown = true;
    	for (var i = 0; i < count; i++)
    	{
    		if(this == null || gameObject == null) //destroyed
    			break;
    		var animator = GetComponent<Animator>();
    		if(animator == null) //destroyed
    			break;
    		animator.SetTrigger("cuckoo");
    		yield return new WaitForSeconds(0.6f);
    	}

    	cuckooShown = false;
    }
}
