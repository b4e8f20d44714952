/*
 * Options screen that mirrors game settings into its widgets and writes changes back. Open hides
 * several controls, registers OnBackBtn as the header's back action and calls Refresh. Refresh
 * sets four UIManager checkboxes from game state, clamps and shows steering sensitivity, and
 * enables or dims the pedal-pressure controls depending on whether the device reports touch
 * pressure. Plus and minus buttons adjust a value, then call Refresh or OnSensitivityChange to
 * redisplay it. Back and Escape soft-save and return to the main menu.
 */
using UnityEngine;

public class UIOptionsMenu : MonoBehaviour
{
    public GameObject devMenu;

    public UILabel sensitivityLabel;

    public GameObject restorePurchasesButton;

    public GameObject touchPressureButtons;

    public GameObject pedalPressureRequires3DTouchLabel;

    public UILabel pedalPressureHeadingLabel;

    public BoxCollider pedalPressurePlusCol;

    public BoxCollider pedalPressureMinusCol;

    public UISprite pedalPressurePlusSprite;

    public UISprite pedalPressureMinusSprite;

    public UILabel pedalPressurePercentLabel;

    private const float disabledAlphaValue = 0.2f;

    /// <summary>
    /// Backing field for touchPressurePercent, kept within 0 to 100 by the setter.
    /// </summary>
    private int _touchPressurePercent = 50;

    /// <summary>
    /// Sensitivity is a multiplier shown as a percentage: 0.5 to 1.5 displays as 50% to 150%,
    /// stepping by 1%.
    /// </summary>
    private const float STEERING_SENSITIVITY_MIN            = 0.5f;
    private const float STEERING_SENSITIVITY_MAX            = 1.5f;
    private const float STEERING_SENSITIVITY_INCREMENT      = 0.01f;

    private const float TOUCH_PRESSURE_MIN                  = 6f;
    private const float TOUCH_PRESSURE_MAX                  = 1f;
    private const int   TOUCH_PRESSURE_INCREMENT            = 1;

    public int touchPressurePercent
    {
        get
        {
            return _touchPressurePercent;
        }
        // Wraps instead of clamping: stepping up from 100 gives 0, shown as OFF, and stepping down
        // from 0 gives 100. Only values outside 0 to 100 wrap, so a jump such as 95 + 10 lands on
        // 0 rather than 5.
        set
        {
            if( value > 100 )
            {
                _touchPressurePercent = 0;
            }
            else if( value < 0 )
            {
                _touchPressurePercent = 100;
            }
            else
            {
                _touchPressurePercent = value;
            }   
        }
    }

    public float pedalTouchPressureMultiplier
    {
        get
        {
            // The 0.01 factor is STEERING_SENSITIVITY_INCREMENT, so changing the steering step also
            // rescales this. 0% gives 6, 50% gives 3.5 and 100% gives 1.
            return Mathf.Lerp( TOUCH_PRESSURE_MIN, TOUCH_PRESSURE_MAX, touchPressurePercent * STEERING_SENSITIVITY_INCREMENT );
        }
    }

    public void Open()
    {
        devMenu.SetActive( false );

        restorePurchasesButton.SetActive( false );

        touchPressureButtons.SetActive( false );

        // Assignment replaces any back action set by another menu, so the header back button now
        // leaves options.
        HeaderMenuController.OnBackBtnPressed = OnBackBtn;

        gameObject.SetActive( true );

        Refresh();
    }

    public void Close()
    {
        gameObject.SetActive( false );
    }

    private void Refresh()
    {
        // Checkbox indices are fixed: 1 tutorial, 2 sound (on when volume is above zero), 3 tilt
        // steering, 4 usage sharing; index 0 isn't touched here.
        UIManager.Instance.checkboxes[1].isChecked = GameManager.Instance.tutorial;
        UIManager.Instance.checkboxes[2].isChecked = AudioListener.volume > 0;
        UIManager.Instance.checkboxes[3].isChecked = GameManager.Instance.tiltSteering;
        UIManager.Instance.checkboxes[4].isChecked = GameManager.Instance.analyticsManager.enableUsageSharing;

        // Runs the clamp too, so an out-of-range stored sensitivity is corrected whenever the menu
        // opens.
        OnSensitivityChange();

        // Without touch pressure the controls are dimmed to disabledAlphaValue and their colliders
        // disabled so plus and minus can't be used. The label then reads OFF whatever the stored
        // percent is.
        if( Input.touchPressureSupported )
        {
            pedalPressureRequires3DTouchLabel.SetActive( false );

            pedalPressurePlusCol.enabled    = true;
            pedalPressureMinusCol.enabled   = true;

            pedalPressureHeadingLabel.alpha = 1.0f;
            pedalPressurePlusSprite.alpha   = 1.0f;
            pedalPressureMinusSprite.alpha  = 1.0f;
            pedalPressurePercentLabel.alpha = 1.0f;

            pedalPressurePercentLabel.text = touchPressurePercent == 0 ? "OFF" : ( touchPressurePercent + "%" );
        }
        else
        {
            pedalPressureRequires3DTouchLabel.SetActive( true );

            pedalPressurePlusCol.enabled    = false;
            pedalPressureMinusCol.enabled   = false;

            pedalPressureHeadingLabel.alpha = disabledAlphaValue;
            pedalPressurePlusSprite.alpha   = disabledAlphaValue;
            pedalPressureMinusSprite.alpha  = disabledAlphaValue;
            pedalPressurePercentLabel.alpha = disabledAlphaValue;

            pedalPressurePercentLabel.text = "OFF";
        }
    }

    public void OnBackBtn()
    {
        Welmenia.SaveSystem.SoftSave();
        UIManager.Instance.mainMenu.Open();
        Close();
    }

    public void OnSensitivityPlus()
    {
        GameManager.Instance.SteeringSensitivity += STEERING_SENSITIVITY_INCREMENT;
        OnSensitivityChange();
    }

    public void OnSensitivityMinus()
    {
        GameManager.Instance.SteeringSensitivity -= STEERING_SENSITIVITY_INCREMENT;
        OnSensitivityChange();
    }

    private void OnSensitivityChange()
    {
        // Clamping after each step keeps the value in range: at 1.5, plus gives 1.51, which clamps
        // back to 1.5 and still shows 150%. Rounding hides float drift, so 0.99999 shows 100%.
        GameManager.Instance.SteeringSensitivity = Mathf.Clamp( GameManager.Instance.SteeringSensitivity, STEERING_SENSITIVITY_MIN, STEERING_SENSITIVITY_MAX );

        int percentValue    = Mathf.RoundToInt( GameManager.Instance.SteeringSensitivity * 100.0f );
        sensitivityLabel.text = percentValue + "%";
    }

    public void OnPedalPressurePlusBtn()
    {
        // Goes through the setter, so it wraps at the ends, then Refresh redraws the label.
        touchPressurePercent += TOUCH_PRESSURE_INCREMENT;
        Refresh();
    }
    
    public void OnPedalPressureMinusBtn()
    {
        touchPressurePercent -= TOUCH_PRESSURE_INCREMENT;
        Refresh();
    }

    public void OnResetCloudDataBtn()
    {
    }

    public void OnRestorePurchasesBtn()
    {
    }

    public void OnConsumeGooglePurchases()
    {
    }

    public void OnAdsStatusBtn()
    {
        Debug.Log( "Ads.active = " + Ads.active );
    }

	private void Update()
	{
		// Ignored while the purchase confirmation or IAP menu is active, so Escape doesn't leave
		// options underneath them.
		if( Input.GetKeyUp( KeyCode.Escape ) && !UIManager.Instance.purchaseConfirmationMenu.gameObject.activeInHierarchy && !UIManager.Instance.IAPMenu.gameObject.activeInHierarchy )
		{
			OnBackBtn();
		}
	}

}
