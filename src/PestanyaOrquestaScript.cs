/*
 * One instrument tab: it loads an icon and an audio clip, toggles its selection, and, while its
 * clip plays, feeds the playback position to the parent OrquestaScript.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.IO;

public class PestanyaOrquestaScript : MonoBehaviour {
	public Text tituloPestanya;
	public Image pestanyaImg;
	public RawImage imanInstrumento;
	public AudioSource audioSrc;
	public string urlVideo;
	public bool selected;
	public OrquestaScript parent;


	/// <summary>
	/// Greys the tab and shows the icon named by imageName, replacing the title with the instrument
	/// name only if that file exists; then downloads urlVideo into audioSrc.clip, leaving the clip
	/// unset on error.
	/// </summary>
	public IEnumerator updateImage(string imageName,string nombre){
		desselect();
		string filePath = Application.persistentDataPath + "/"+GameState.Instance.ActiveUserAge +"_"+ GameState.Instance.ActiveUserLanguaje +"/"+ imageName;
		Texture2D tex = null;
		if (File.Exists(filePath)){
			byte[] fileData = File.ReadAllBytes(filePath);
			tex = new Texture2D(2, 2);
			tex.LoadImage(fileData); 
			
			imanInstrumento.texture = tex;
			RectTransform rt = imanInstrumento.GetComponent<RectTransform> ();
			rt.sizeDelta = new Vector2 (tex.width,tex.height);

			tituloPestanya.text = nombre;
		}

		// Start a download of the given URL
		if (urlVideo.Length >= 2) { 
			var www = new WWW(urlVideo);
			// Wait for download to complete
			yield return www;
			while (!www.isDone)
			{
				yield return 0;
			}
			if (www.error != null)
			{
				Debug.Log("Error: Can't laod movie! - " + www.error);
				yield break;
			}
			
			
			
			audioSrc.clip = www.GetAudioClip(false);
		}


	}


	public void loadThisSong(){

		// A tab whose urlVideo is shorter than two characters acts as the all-tracks tab,
		// selecting or deselecting every tab through the parent.
		if (urlVideo.Length < 2) {
						if (!selected) {
								pestanyaImg.color = new Color (1f, 1f, 1f, 1f);
								parent.selectAll ();	

						} else {
								parent.desSelectAll ();
								desselect ();		
						}
				} else {

						if (!selected) {
								pestanyaImg.color = new Color (1f, 1f, 1f, 1f);
								if (parent.playing) {
										audioSrc.time = parent.timeLine;
										audioSrc.Play ();
								}
						} else {
								if (parent.playing) {
										audioSrc.Pause ();
										parent.deseleccItem ();	
								}
								desselect ();
						}
				}
		// The flag flips after the branch, so every branch above reads the state from before the
		// click.
		selected = !selected;
	}
	

	public void desselect(){
		pestanyaImg.color = new Color(0.46666667f,0.46666667f,0.46666667f,1f);
	}

	void Update () {
		if (audioSrc.isPlaying) {
			parent.timeLine = audioSrc.time;
			// The multiply and divide by 100 cancel out: 30 seconds into a 120-second clip gives
			// 0.25.
			parent.slider.value = (((audioSrc.time*100)/audioSrc.clip.length)/100);	
		}
	}

}
