/*
 * Boot behaviour that loads the first real scene, waiting for a logo animation when one is
 * present. Awake hooks LoadFirstScene to the logo's PlayEvent, and Start loads at once when no
 * logo exists. The first scene is DownloadAsset when it can be loaded, otherwise MainScreen. The
 * private injectionDesign builds page-decoration scripts for a browser host and runs them through
 * Application.ExternalEval.
 */
using UnityEngine;

public class injectionScreen : MonoBehaviour {

	/// <summary>
	/// Runs three separate script strings in the hosting web page. The first sets the body's
	/// alignment and background, the second appends a banner with four image links, and the third
	/// appends a footer with a policy link and a fan page link.
	/// </summary>
	private static void injectionDesign(){
		string injectCss = "var body = document.getElementsByTagName('body')[0];" +
			"body.style.textAlign = 'center';" +
			"body.style.background = 'url(\"https://api.game.example/build/img/bg.jpg\") top center';";
		// Each ExternalEval call runs its string as script in the page hosting the web build, so
		// the three scripts act in the order called.
		Application.ExternalEval(injectCss); 

		// The banner is 760 by 255 pixels and centered with auto margins; its links sit 10 pixels
		// from the bottom, at left 30, 210 and 388 and at right 30.
		string injectBottomBanner = "var bottombanner = document.createElement('div');" +
			"bottombanner.setAttribute('id', 'btbanner');" +
			"bottombanner.setAttribute('style', 'display: block; width: 760px ; height: 255px ;background: url(https://api.game.example/build/img/banner-1.png) 50% 0%; margin: 0px auto; position: relative;');" +
			"var googlebutton = document.createElement('a');" +
			"googlebutton.setAttribute('href', 'https://play.google.com/store/apps/details?id=com.example.fusiontwo&hl=en');" +
			"googlebutton.setAttribute('target', '_blank');" +
			"googlebutton.setAttribute('style', 'position: absolute; left: 30px; bottom: 10px');" +
			"var googleimage = document.createElement('img');" +
			"googleimage.setAttribute('src', 'https://api.game.example/build/img/btn-1.png');" +
			"googlebutton.appendChild(googleimage);" +
			"bottombanner.appendChild(googlebutton);" +
			"var applebutton = document.createElement('a');" +
			"applebutton.setAttribute('href', 'https://itunes.apple.com/nz/app/fusion-two/idAPP_STORE_ID?mt=8');" +
			"applebutton.setAttribute('target', '_blank');" +
			"applebutton.setAttribute('style', 'position: absolute; left: 210px; bottom: 10px');" +
			"var appleimage = document.createElement('img');" +
			"appleimage.setAttribute('src', 'https://api.game.example/build/img/btn-2.png');" +
			"applebutton.appendChild(appleimage);" +
			"bottombanner.appendChild(applebutton);" +
			"var windowbutton = document.createElement('a');" +
			"windowbutton.setAttribute('target', '_blank');" +
			"windowbutton.setAttribute('style', 'position: absolute; left: 388px; bottom: 10px');" +
			"var windowimage = document.createElement('img');" +
			"windowimage.setAttribute('src', 'https://api.game.example/build/img/btn-3.png');" +
			"windowbutton.appendChild(windowimage);" +
			"bottombanner.appendChild(windowbutton);" +

			"var amazonbutton = document.createElement('a');" +
			"amazonbutton.setAttribute('target', '_blank');" +
			"amazonbutton.setAttribute('style', 'position: absolute; right: 30px; bottom: 10px');" +
			"var amazonimage = document.createElement('img');" +
			"amazonimage.setAttribute('src', 'https://api.game.example/build/img/btn-4.png');" +
			"amazonbutton.appendChild(amazonimage);" +
			"bottombanner.appendChild(amazonbutton);" +
			"document.getElementsByTagName('body')[0].appendChild(bottombanner);";
		Application.ExternalEval(injectBottomBanner);

		// The footer matches the banner's 760-pixel width, floats the policy link right and the
		// fan page link left, and appends the fan page text after its icon through innerHTML.
		string injectFooterBanner = "var footerbanner = document.createElement('div');" +
			"footerbanner.setAttribute('style', 'display: block; width: 760px ; margin: 10px auto; position: relative;');" +
			"var privacydiv = document.createElement('div');"+
			"privacydiv.setAttribute('style', 'float: right;');"+
			"var privacybutton = document.createElement('a');"+
			"privacybutton.setAttribute('href', 'http://static.game.example/legal/Privacy_Policy.pdf');"+
			"privacybutton.setAttribute('target', '_blank');"+
			"privacybutton.textContent = ('Privacy Policy | copyright@gamestudio');"+
			"privacydiv.appendChild(privacybutton);" +
			"footerbanner.appendChild(privacydiv);" +
			"var fanpagebutton = document.createElement('a');"+
			"fanpagebutton.setAttribute('href', 'https://www.facebook.com/pages/Fusion-Two/FACEBOOK_PAGE_ID');"+
			"fanpagebutton.setAttribute('target', '_blank');"+
			"fanpagebutton.setAttribute('style', 'float: left;');"+
			"var fanpageimg = document.createElement('img');"+
			"fanpageimg.setAttribute('src', 'https://api.game.example/build/img/fb-icon.png');"+
			"fanpageimg.setAttribute('style', 'vertical-align: middle;');"+
			"fanpagebutton.appendChild(fanpageimg);"+
			"fanpagebutton.innerHTML = fanpagebutton.innerHTML + ' FUSION TWO FAN PAGE';"+
			"footerbanner.appendChild(fanpagebutton);" +
			"document.getElementsByTagName('body')[0].appendChild(footerbanner);";
		Application.ExternalEval(injectFooterBanner);
	}
	/// <summary>
	/// A logo shown in this scene (CompanyScript, active unless already shown) raises PlayEvent
	/// when it plays: the first scene loads then, else at Start.
	/// </summary>
	void Awake () {
		// Awake runs before any Start, so the handler is in place before the logo's own Start
		// runs.
		CompanyScript logo = (CompanyScript)FindObjectOfType(typeof(CompanyScript));
		if (logo != null) {
			logo.PlayEvent += LoadFirstScene;
		}
	}

	void Start () {
		if (FindObjectOfType(typeof(CompanyScript)) == null) {
			LoadFirstScene();
		}
	}

	void LoadFirstScene () {
		// CanStreamedLevelBeLoaded is true only when the DownloadAsset scene is in the build and,
		// for streamed builds, already downloaded; otherwise MainScreen loads.
		if(Application.CanStreamedLevelBeLoaded("DownloadAsset"))
		{
			Application.LoadLevel("DownloadAsset");

		} else {

			Application.LoadLevel("MainScreen");
		}
	}

}
