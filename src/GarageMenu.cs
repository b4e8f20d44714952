/*
 * Garage screen that switches between paint, helmet and three upgrade tabs by opening one sub-menu
 * and closing the others. Opening it from the main menu clears the race scene: the track and CPU
 * vehicle are despawned and the player's body is frozen. OnBackBtn rebuilds that scene and returns
 * to the main menu. The chosen tab is kept in mode across openings. Prev, next and buy presses are
 * broadcast through static actions to any subscribers, which share the heading, info box and buy
 * button fields.
 */
using UnityEngine;
using Welmenia;
using System;
using UnityEngine.UI;
using TMPro;

public class GarageMenu : Menu
{
    /// <summary>
    /// Starts on engine and is kept between openings, so Open restores the last tab chosen.
    /// </summary>
    GarageMenu.Mode mode = GarageMenu.Mode.engine;

    public PaintMenu paintMenu;
    public HelmetsMenu helmetMenu;
    public UpgradesMenu upgradesMenu;

    /// <summary>
    /// The numbers 1 to 5 match the literal button numbers ChangeMode passes to HighlightButton, so
    /// reordering either means changing the other.
    /// </summary>
    public enum Mode
    {
        nullState = 0,
        paint = 1,
        helmets = 2,
        engine = 3,
        tire = 4,
        chassis = 5
    }

    //Garage HUD Stuff:
    public Image[] buttonBackgrounds;
    public TextMeshProUGUI[] buttonTexts;
    public Image[] buttonIcons;

    public Color normalColor;
    public Color SelectedColor;

    public Button[] navBtns;

    public TextMeshProUGUI headingText;
    public TextMeshProUGUI navText;

    public GameObject infoBoxBG;
    public TextMeshProUGUI buyBtnHeadingText;
    public TextMeshProUGUI buyBtnText;
    public Button buyButton;
    public TextMeshProUGUI flavourText;

    /// <summary>
    /// Static, so shared by every GarageMenu; the nav and buy buttons only invoke these and do
    /// nothing when nothing is subscribed.
    /// </summary>
    public static Action OnPrevBtnPressed;
    public static Action OnNextBtnPressed;
    public static Action OnBuyBtnPressed;

    /// <summary>
    /// Sub-menus are initialised before the base menu.
    /// </summary>
    public override void Init()
    {
        paintMenu.Init();
        helmetMenu.Init();
        upgradesMenu.Init();

        base.Init();
    }

    public override void Open()
    {
        // Only when entering from the main menu: the track and CPU vehicle are removed and the
        // player's Rigidbody is made kinematic so it stays still in the garage. OnBackBtn undoes
        // each of these.
        if( UIManager.Instance.mainMenu.gameObject.activeInHierarchy )
        {
            UIManager.Instance.mainMenu.Close();
            GameManager.Instance.despawnTrack();
            GameManager.Instance.player.go.GetComponent<Rigidbody>().isKinematic = true;
            GameManager.Instance.despawnCPUvehicle();
        }

        upgradesMenu.ResetSelection();

        // Reapplies the stored mode so the matching sub-menu is open and highlighted before the
        // menu shows.
        ChangeMode( mode );
        base.Open();
    }
    
    public override void Close()
    {
        base.Close();
    }

    /// <summary>
    /// Each case highlights its button and closes the other sub-menus before opening its own;
    /// nullState becomes paint by recursing once.
    /// </summary>
    public void ChangeMode( Mode newMode )
    {
        mode = newMode;
        switch( mode )
        {
            case GarageMenu.Mode.nullState:
            {
                ChangeMode( Mode.paint );
            } break;
            case GarageMenu.Mode.paint:
            {
                HighlightButton( 1 );
                helmetMenu.Close();
                upgradesMenu.Close();
                paintMenu.Open();

            } break;
            case GarageMenu.Mode.helmets:
            {
                HighlightButton( 2 );
                paintMenu.Close();
                upgradesMenu.Close();
                helmetMenu.Open();
            } break;
            case GarageMenu.Mode.engine:
            {
                HighlightButton( 3 );
                helmetMenu.Close();
                paintMenu.Close();
                // upgradesMenu is closed even when staying inside it, so moving between engine,
                // tire and chassis always goes through Close before Open with the new MODE.
                upgradesMenu.Close();
                upgradesMenu.Open(UpgradesMenu.MODE.ENGINE);
            } break;
            case GarageMenu.Mode.tire:
            {
                HighlightButton( 4 );
                helmetMenu.Close();
                paintMenu.Close();
                upgradesMenu.Close();
                upgradesMenu.Open( UpgradesMenu.MODE.TIRE );
            } break;
            case GarageMenu.Mode.chassis:
            {
                HighlightButton( 5 );
                helmetMenu.Close();
                paintMenu.Close();
                upgradesMenu.Close();
                upgradesMenu.Open( UpgradesMenu.MODE.CHASSIS );
            } break;
        }
    }

    /// <summary>
    /// Id is 1-based; after the decrement, index Id gets SelectedColor with a black text and icon,
    /// and every other index gets normalColor with white. For Id 3 only index 2 is selected, while
    /// an Id of 0 or past the array length leaves all unselected. buttonTexts and buttonIcons must
    /// be at least as long as buttonBackgrounds.
    /// </summary>
    public void HighlightButton( int Id )
    {
        Id--;
        for( int i = 0; i < buttonBackgrounds.Length; i++ )
        {
            if( i == Id )
            {
                buttonBackgrounds[i].color = SelectedColor;
                buttonTexts[i].color = Color.black;
                buttonIcons[i].color = Color.black;
            }
            else
            {
                buttonBackgrounds[i].color = normalColor;
                buttonTexts[i].color = Color.white;
                buttonIcons[i].color = Color.white;
            }
        }
    }
    
    public void OnPaintBtn()
    {
        ChangeMode( Mode.paint ); 
    }

    public void OnHelmetsBtn()
    {
        ChangeMode( Mode.helmets ); 
    }

    public void OnEngineBtn()
    {
        ChangeMode( Mode.engine ); 
    }

    public void OnTireBtn()
    {
        ChangeMode( Mode.tire ); 
    }

    public void OnChassisBtn()
    {
        ChangeMode( Mode.chassis );
    }

    /// <summary>
    /// Rebuilds the scene Open cleared, respawning the track stored as the player's singleplayer
    /// selection, then soft-saves before closing.
    /// </summary>
    public void OnBackBtn()
    {
        GameManager.Instance.respawnTrack(GameManager.Instance.player.singleplayerSelectedTrack);
        GameManager.Instance.player.go.GetComponent<Rigidbody>().isKinematic = false;
        GameManager.Instance.spawnCPUvehicle();
        GameManager.Instance.cam.activateMainMenuCamera();
        UIManager.Instance.mainMenu.Open();
        Welmenia.SaveSystem.SoftSave();
        Close();
    }
    
    public void OnPrevBtn()
    {
        if (OnPrevBtnPressed != null) OnPrevBtnPressed();
    }

    public void OnNextBtn()
    {
        if (OnNextBtnPressed != null) OnNextBtnPressed();
    }

    public void OnBuyBtn()
    {
        if (OnBuyBtnPressed != null) OnBuyBtnPressed();
    }
}
