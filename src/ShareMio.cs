/*
 * Captures the current screen to a PNG in the temporary cache and passes it, along with subject
 * and text, to NativeShare's share sheet.
 */
using UnityEngine;
using System.IO;
using System.Collections;
using UnityEngine.SocialPlatforms;

public class ShareMio : MonoBehaviour
{
	public string subject;
	public string text;
	
	public void Share()
	{
 		StartCoroutine(TakeSSAndShare());
	}

	private IEnumerator TakeSSAndShare()
	{
		// ReadPixels needs the frame to be fully rendered; reading any earlier would capture an
		// incomplete image.
		yield return new WaitForEndOfFrame();

		Texture2D ss = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false );
		ss.ReadPixels( new Rect( 0, 0, Screen.width, Screen.height), 0, 0);
		ss.Apply();

		// The file name is fixed, so each share overwrites the previous image.
		string filePath = Path.Combine( Application.temporaryCachePath, "shared img.png" );
		File.WriteAllBytes( filePath, ss.EncodeToPNG() );

		// To avoid memory leaks
		Destroy( ss );

		new NativeShare().AddFile( filePath ).SetSubject( subject ).SetText( text ). Share();
	}
}
