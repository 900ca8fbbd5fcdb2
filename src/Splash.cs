/*
 * Shows a splash screen while the scene named SceneName loads in the background. Start begins the
 * asynchronous load and starts a coroutine that types "Loading..." and then "Please Wait", one
 * letter at a time. Awake stores the instance in the static Me so that other code can call Hide to
 * destroy the splash object.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Splash : MonoBehaviour
{
    private AsyncOperation m_Async;
    /// <summary>
    /// Set by each Splash's Awake, so the instance that awoke last is the one Hide destroys.
    /// </summary>
    public static Splash Me;
    public string SceneName;

    public tk2dTextMesh LoadingText;
    public tk2dTextMesh WaitText;

    private float m_WaitTime;

    void Awake() {
        Me = this;
    }

	// Use this for initialization
	void Start ()
	{
	    // Delay per letter of the typed-out text. TypeLoadingText waits 19 times, so it runs for about
	    // 0.475 s.
	    m_WaitTime = 0.025f;
	    m_Async = SceneManager.LoadSceneAsync(SceneName);
        // Activation is allowed from the start, so the loaded scene can switch in before the
        // typing animation ends.
        m_Async.allowSceneActivation = true;
        StartCoroutine(TypeLoadingText());
	}

    IEnumerator TypeLoadingText() {
        // The first step shows "L" joined with the load progress, for example "L0.9" at progress
        // 0.9. The next step overwrites it.
        LoadingText.text = "L" + m_Async.progress;
        yield return new WaitForSeconds(m_WaitTime);
        LoadingText.text = "Lo";
        yield return new WaitForSeconds(m_WaitTime);
        LoadingText.text = "Loa";
        yield return new WaitForSeconds(m_WaitTime);
        LoadingText.text = "Load";
        yield return new WaitForSeconds(m_WaitTime);
        LoadingText.text = "Loadi";
        yield return new WaitForSeconds(m_WaitTime);
        LoadingText.text = "Loadin";
        yield return new WaitForSeconds(m_WaitTime);
        LoadingText.text = "Loading";
        yield return new WaitForSeconds(m_WaitTime);
        LoadingText.text = "Loading.";
        yield return new WaitForSeconds(m_WaitTime);
        LoadingText.text = "Loading..";
        yield return new WaitForSeconds(m_WaitTime);
        LoadingText.text = "Loading...";

        // The second line starts one extra delay after "Loading..." is complete.
        yield return new WaitForSeconds(m_WaitTime);
        WaitText.text = "P";
        yield return new WaitForSeconds(m_WaitTime);
        WaitText.text = "Pl";
        yield return new WaitForSeconds(m_WaitTime);
        WaitText.text = "Ple";
        yield return new WaitForSeconds(m_WaitTime);
        WaitText.text = "Plea";
        yield return new WaitForSeconds(m_WaitTime);
        WaitText.text = "Pleas";
        yield return new WaitForSeconds(m_WaitTime);
        WaitText.text = "Please";
        yield return new WaitForSeconds(m_WaitTime);
        WaitText.text = "Please W";
        yield return new WaitForSeconds(m_WaitTime);
        WaitText.text = "Please Wa";
        yield return new WaitForSeconds(m_WaitTime);
        WaitText.text = "Please Wai";
        yield return new WaitForSeconds(m_WaitTime);
        WaitText.text = "Please Wait";

        // Activation was already allowed in Start, so this does not hold the scene back while the
        // text is typed.
        m_Async.allowSceneActivation = true;
    }

    /// <summary>
    /// Does nothing when Me was never set or its object is already destroyed, because Unity's
    /// overloaded null check treats destroyed objects as null.
    /// </summary>
    public static void Hide() {
        if ( Me != null ) {
            Destroy( Me.gameObject );
        }
    }
}
