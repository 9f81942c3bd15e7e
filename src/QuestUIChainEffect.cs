/*
 * Shows the chain count on the chain effect using one digit sprite or a pair of digit sprites,
 * then restarts the effect animation from its beginning.
 */
using UnityEngine;

public class QuestUIChainEffect : AnimationEffectBaseContorller {

    [SerializeField][ObjectLabel("1桁用の数字", typeof(UISprite))] private UISprite oneDigitSprite;
    [SerializeField] [ObjectLabel("2桁用の10の桁の数字", typeof(UISprite))]  private UISprite twoDigitSprite1;
    [SerializeField] [ObjectLabel("2桁用の1桁の桁の数字", typeof(UISprite))] private UISprite twoDigitSprite2;  

    /// <summary>
    /// Counts below 10 use the single sprite. Otherwise the tens digit is chain / 10 and the ones
    /// digit is chain % (tens * 10); for 25 that gives "2" and 25 % 20 = 5.
    /// </summary>
    public void SetChain(int chain) {
        var digit = chain;
        if(digit < 10) {
            this.ShowOneDigit();
            oneDigitSprite.spriteName = digit.ToString();
        } else {
            this.ShowTwoDigit();
            digit /= 10;
            twoDigitSprite1.spriteName = digit.ToString();
            twoDigitSprite2.spriteName = (chain % (digit * 10)).ToString();
        }
        // Plays on layer 0 from normalized time 0, so each new chain restarts the animation even
        // if it is already playing.
        this.Animator.Play("1070201140_01", 0, 0);
    }

    /// <summary>
    /// The activeSelf checks avoid calling SetActive when a sprite is already in the wanted state.
    /// </summary>
    private void ShowOneDigit() {
        if (!oneDigitSprite.gameObject.activeSelf) {
            oneDigitSprite.gameObject.SetActive(true);
        }
        if (twoDigitSprite1.gameObject.activeSelf) {
            twoDigitSprite1.gameObject.SetActive(false);
        }
        if (twoDigitSprite2.gameObject.activeSelf) {
            twoDigitSprite2.gameObject.SetActive(false);
        }  
    }

    private void ShowTwoDigit() {
        if (oneDigitSprite.gameObject.activeSelf) {
            oneDigitSprite.gameObject.SetActive(false);
        }
        if (!twoDigitSprite1.gameObject.activeSelf) {
            twoDigitSprite1.gameObject.SetActive(true);
        }
        if (!twoDigitSprite2.gameObject.activeSelf) {
            twoDigitSprite2.gameObject.SetActive(true);
        }          
    }
}
