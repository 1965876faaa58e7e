using UnityEngine;

/// <summary>
/// Similar to TypeWriterEffect: reveals the label's text one character at a time, pausing longer
/// after periods, question marks and line breaks.
/// </summary>

[RequireComponent(typeof(UILabel))]
public class TypeWriterCustom : MonoBehaviour
{
    /// <summary>
    /// How many characters to reveal per second.
    /// </summary>
    public int charsPerSecond = 40;

    private UILabel mLabel;
    private string mText;
    private bool mReset = true;
    private int mOffset = 0;
    private float mNextChar = 0f;
    private bool isPlaying = false;

    void OnEnable() { mReset = true; }

    void Update()
    {
        if (mReset)
        {
            mReset = false;
        }

        if (!isPlaying)
        {   
            return;
        }
        // After the last character, End disables the component, so Update stops running.
        if (mOffset < mText.Length)
        {
            // At 40 chars per second the next character comes 0.025 s later, or 0.1 s after '.',
            // '?' or a line break. ParseSymbol steps over encoded symbols so they appear whole.
            if (mNextChar <= RealTime.time)
            {
                // Kept at 1 or more so the delay never divides by zero.
                charsPerSecond = Mathf.Max(1, charsPerSecond);

                // Delay = 1 / characters per second
                float delay = 1f / charsPerSecond;

                // Calculate the delay until the next meaningful chunk of data
                if (mText[mOffset] == '.' || mText[mOffset] == '\n' || mText[mOffset] == '?') delay *= 4f;

                // Parse the symbol immediately following this character
                NGUIText.ParseSymbol(mText, ref mOffset);
                
                // Calculate the target delay for the text
                mNextChar = RealTime.time + delay;

                // Set the text of the label
                mLabel.text = mText.Substring(0, mOffset += 1);
            }
        }
        else
        {
            End();
        }
    }

    public void Play(string content)
    {
        Debug.Log("-------Play");
        // Reset clears mLabel, so the block below runs on every Play, and mText is always replaced
        // by content.
        Reset();
	
        if (mLabel == null)
        {
            mLabel = GetComponent<UILabel>();

            // The label must support symbols
            mLabel.supportEncoding = true;
		
            // Get the content
            mText = content;
		
            // Start with an empty label
            mLabel.text = string.Empty;
        }

        enabled = true;
    }

    private void End(){
        Debug.Log("------End--" + mText);
        isPlaying = false;
        enabled = false;
    }

    /// <summary>
    /// 忽略打字机效果
    /// </summary>
    public void Stop()
    {
        // mLabel and mText are only set in Play, so Play must have run first.
        mLabel.text = mText;
        isPlaying = false;
        End();
    }

    public bool Playing()
    {
        return isPlaying;
    }

    private void Reset()
    {
        mOffset = 0;
        mNextChar = 0f;
        mLabel = null;
        isPlaying = true;
    }
}
