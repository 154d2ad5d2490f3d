/*
 * Captures screenshots to the desktop. Pressing c saves one numbered PNG. Pressing r toggles
 * recording, which saves a PNG every frame into a folder for the current take. startRecording
 * moves from 0 to 1 to 2, so the folder and fixed frame rate are set up once when recording starts
 * and cleared when it stops.
 */
using UnityEngine;
using System;
using System.IO;

[System.Serializable]
public class MovieCapture : MonoBehaviour {

	public int scaleFactor = 1;
	private string folderName = "TGC_TRAILER";
	private string realFolder = "";
	private int frameRate = 60;

	public bool recording = false;
	private int startRecording = 0;
	private int take = 0;
	private int count = 1;

    public virtual void Awake(){
        DontDestroyOnLoad(this.transform.gameObject);
        // The take counter is stored in PlayerPrefs, so each new recording writes to a new folder,
        // even across sessions.
        take = PlayerPrefs.GetInt("take", 0);
    }

	public virtual void Update(){
		if (Input.GetKeyDown("c")){
			string pathToPictures = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop) + "/" ;
			string filename = String.Format("{0}/TGC" + count + ".png", pathToPictures);
			Application.CaptureScreenshot(filename, scaleFactor);
			count++;
		}
		 if (Input.GetKeyDown("r")) {
		 recording = !recording;
		 if (recording == true)
		 	{
		 		// The take number increases only when recording is switched on, not when it is
		 		// switched off.
		 		take ++;
		 		PlayerPrefs.SetInt("take", take);
		 	}
		 }
		 if(recording == true && startRecording == 0) startRecording = 1;
		 if(recording == false && startRecording == 2){
		 	startRecording = 0;
		 	Time.captureFramerate = 0;
		 }
		 if(startRecording == 1){
		 	// Time.captureFramerate advances game time a fixed 1/60 s per frame, however long each
		 	// save takes.
		 	Time.captureFramerate = frameRate;
		 	realFolder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop) + "/" + folderName + PlayerPrefs.GetInt("take");
		 	System.IO.Directory.CreateDirectory(realFolder);
		 	startRecording = 2;
		 }

		 if(recording == true){
		 	// The frame count is padded to four digits, so frame 37 of take 2 gives "0037
		 	// shotTGC_take2.png".
		 	string filename = String.Format("{0}/{1:D04} shotTGC" + "_take" + take.ToString() + ".png", realFolder, Time.frameCount );
			Application.CaptureScreenshot(filename);
		 }
	}
}
