using System;
using UnityEngine;
using UniRx;
/// <summary>
/// Streamコイン用のFX
/// </summary>
public class StreamCoinFx : MonoBehaviour
{
	public GameObject streamFxPrefab;
	GameObject streamFx;

	//ポイントは2つしか使わない
	GameObject pointOneFx;
	GameObject pointTwoFx;

	public GameObject startPoint;
	public GameObject endPoint;
	
	/// <summary>
	/// Spawns the stream effect after delay seconds; for example, delay 1 runs action at 1.5 s and
	/// removes the effect at 4 s.
	/// </summary>
	public void Init(Action action, float delay)
	{
        // AddTo(this) disposes the timer when this object is destroyed, so nothing fires
        // afterwards.
        Observable.Timer(TimeSpan.FromSeconds(delay)).Subscribe(ll => 
        {
			//エフェクトの生成とか
        	streamFx = Instantiate(streamFxPrefab,transform);
        	streamFx.SetActive(true);
        	streamFx.transform.localScale = Vector3.one;
        	var fxObjects = streamFx.GetComponent<ObjectList>();
        	// The prefab's ObjectList needs at least two entries: the first is placed at
        	// startPoint, the second at endPoint.
        	pointOneFx = fxObjects.list[0];
        	pointTwoFx = fxObjects.list[1];

			//エフェクトの配置
        	streamFx.transform.position = startPoint.transform.position;
        	pointOneFx.transform.position = startPoint.transform.position;
        	pointTwoFx.transform.position = endPoint.transform.position;

       		Observable.Timer(TimeSpan.FromSeconds(0.5f)).Subscribe(l =>
			{
				action.Invoke();
			}).AddTo(this);

			Observable.Timer(TimeSpan.FromSeconds(3f)).Subscribe(l =>
			{
				// Removes the effect three seconds after it was created.
				DestroyUtil.DestroyIfNotNull(streamFx);
			}).AddTo(this);
		}).AddTo(this);
	}
}
