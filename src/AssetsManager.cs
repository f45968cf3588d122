/*
 * Singleton MonoBehaviour created on demand that loads an AssetBundle from a file path and hands
 * it to a callback. Instance makes a host GameObject when none exists. The constructor keeps the
 * first instance and only logs for later ones. A failed load is logged and the callback receives
 * null.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AssetsManager : MonoBehaviour {

	private static AssetsManager instance;



	public AssetsManager(){
		if (instance != null){
			Debug.LogError ("Cannot have two instances of singleton. Self destruction in 3...");
			return;
		}
		instance = this;
	}

	public static AssetsManager Instance{
		get{
			if(instance == null)
				new GameObject("AssetsManager").AddComponent<AssetsManager>();
			return instance;
		}
	}




	public IEnumerator loadAssetBundle(string path, System.Action <AssetBundle> assetBundle)
	{
		AssetBundle resultBundle = AssetBundle.LoadFromFile(path);

		yield return null;
		if (resultBundle == null)
		{
			Debug.Log("***ATENCION!!! Error cargando el AssetBundle. Ruta: " + path);
		}

		assetBundle.Invoke(resultBundle);

		yield break;
	}
}
