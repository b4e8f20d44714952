using UnityEngine;

/// <summary>
/// In-race touch controls: the gas pedal and the two steer buttons. The scene wires each control's
/// press and release to the handlers below; the HUD opens and closes this menu with itself.
/// </summary>
public class VehicleInputMenu : Welmenia.Menu
{
    /// <summary>
    /// Touch value sent while a steer button is held. SetTouchSteerValue scales it by 0.1, so 1
    /// gives 0.7 of full lock at sensitivity 1.
    /// </summary>
    public float touchSteerValue = 1f;

    private bool pedalDown;
    private int pedalFinger = -1;

    vehicleControllerScript controller
    {
        get { return GameManager.Instance.player.controller; }
    }

    /// <summary>
    /// Lets go of the pedal and the steering, so a hidden control never stays held.
    /// </summary>
    public override void Close()
    {
        OnPedalUp();
        OnSteerUp();
        base.Close();
    }

    public void OnPedalDown()
    {
        pedalDown = true;
        // The pedal is pressed in the frame its finger touches the screen.
        for (int i = 0; i < Input.touchCount; i++)
        {
            if (Input.GetTouch(i).phase == TouchPhase.Began)
                pedalFinger = Input.GetTouch(i).fingerId;
        }
        SetThrottle(pedalValue);
    }

    public void OnPedalUp()
    {
        pedalDown = false;
        SetThrottle(0f);
    }

    public void OnSteerLeftDown()
    {
        SetSteer(-touchSteerValue);
    }

    public void OnSteerRightDown()
    {
        SetSteer(touchSteerValue);
    }

    public void OnSteerUp()
    {
        SetSteer(0f);
    }

    /// <summary>
    /// Full throttle, unless the device reports touch pressure and the pressure option is on: then
    /// the throttle follows the pressure of the pedal's finger, scaled by the option's multiplier.
    /// </summary>
    private float pedalValue
    {
        get
        {
            UIOptionsMenu options = UIManager.Instance.optionsMenu;
            if (!Input.touchPressureSupported || options.touchPressurePercent == 0)
                return 1f;
            float pressure = 1f;
            for (int i = 0; i < Input.touchCount; i++)
            {
                Touch touch = Input.GetTouch(i);
                if (touch.fingerId == pedalFinger)
                    pressure = touch.pressure / touch.maximumPossiblePressure;
            }
            return Mathf.Clamp01(pressure * options.pedalTouchPressureMultiplier);
        }
    }

    void SetThrottle(float value)
    {
        if (controller == null)
            return;

        controller.throttle = value;
        controller.SyncThrottleOverNetwork();
    }

    void SetSteer(float value)
    {
        if (controller == null)
            return;

        controller.SetTouchSteerValue(value);
    }

    void Update()
    {
        // The car clears its throttle every frame its input is off, so a held pedal is applied
        // again each frame and takes effect as soon as input comes back.
        if (pedalDown && controller != null)
            controller.throttle = pedalValue;
    }
}
