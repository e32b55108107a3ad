/*
 * Shows a horizontal carousel of character previews that the player swipes through, then starts
 * the game with the centred character if it is unlocked. The carousel position is simply the
 * holder's local x, so CharacterIndex, SelectedCharacter and the clamping in Update all derive
 * from that one value. Swipe hooks from GuiBehaviour set _speed and _swiping. Update moves and
 * brakes the carousel each frame, then UpdateCharacters rescales the models and switches the name,
 * lock and buy controls. GuiController activates the screen and calls Reset, which recolours the
 * models and records the time OnTap uses to ignore the tap that opened it.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharacterSelect : GuiBehaviour<CharacterSelect>
{
    private enum SwipeDirection
    {
        Left,
        Right
    }

    
    [Header("Carousel speed")]
    [Tooltip("How fast the carousel winds down after being set in motion.")]
	[SerializeField] 
	private float Deceleration = 0.5f;
    
	[Tooltip("How fast the carousel moves.")]

    [SerializeField] 
    private float Power = 0.05f;

    [Tooltip("The maximal speed the carousel can attain.")]
    [SerializeField] 
    private float MaxSpeed = 4.0f;

    [Header("Character Preview")]
    [Tooltip("How big an unselected character is.")]
    [SerializeField] 
    private float RegularScale = 0.04f;

    [Tooltip("How big a selected character is.")]
    [SerializeField] 
    private float HighlightedScale = 0.08f;

    [Tooltip("Which direction the character will look.")]
    [SerializeField] 
    private Vector3 LookDirection = new Vector3(-0.3f, -0.3f, 1.0f);

    [Tooltip("How far distanced two adjacent models will be.")]
    [SerializeField] 
    private float Spacing = 1.0f;

    [Header("Misc")]
    [SerializeField]
    [Tooltip("The object that holds all the character models when they're being displayed.")]
    private GameObject _characterHolder;

    [SerializeField]
    [Tooltip("The label that holds the name of the currently selected model.")]
    private UILabel _nameLabel;

    [SerializeField]
    private UILabel _priceLabel;
    [SerializeField]
    private GameObject _buyButton;

    [SerializeField]
    [Tooltip("The button that shows locked state of the currently selected model.")]
    private GameObject _lockButton;

    [Tooltip("The direction you have to swipe to look through the list of characters.")]
    [SerializeField] 
	private SwipeDirection Direction = SwipeDirection.Right;
    /// <summary>
    /// Preview instances in the same order as CharacterList.Characters; Reset and StartGame index
    /// that list with positions taken from this one.
    /// </summary>
    private readonly List<PlayerModel> _characters = new List<PlayerModel>();

    [SerializeField] 
    private Material unlockedMaterial;

    [SerializeField] 
    private Material lockedMaterial;

    [SerializeField] 
    private Material secretMaterial;
		
    /// <summary>
    /// Store identifier of the last locked, non-secret character shown; buyButtonPressed sends it.
    /// </summary>
    private string productId;

	[SerializeField]
	[Tooltip("The sound effect to play when a character slides past.")]
	private AudioClip _soundEffect;

    /// <summary>
    /// Right gives -1, so the holder moves left as the carousel position grows; models sit at x =
    /// -i * Spacing * DirectionFactor, so position i * Spacing brings model i to the centre.
    /// </summary>
    private float DirectionFactor { get { return Direction == SwipeDirection.Right ? -1: 1; } }
    

    [Tooltip("The light source that will be used when on the character selection screen.")]
    [SerializeField]
    GameObject lightCharacterSelect; 

    [SerializeField]
    [Tooltip("The light source that will be used in the game proper, when the character selection screen is hidden.")]
    GameObject lightGame;

    /// <summary>
    /// Holder x with the direction sign removed, so it grows toward later characters. The setter
    /// writes a whole vector, so the holder's local y and z become zero too.
    /// </summary>
    private float CarouselPosition
    {
        get { return _characterHolder.transform.localPosition.x * DirectionFactor; }
        set { _characterHolder.transform.localPosition = value * Vector3.right * DirectionFactor; }
    }

    protected override void Awake()
    {
        base.Awake();

        // The preview at index i sits i * Spacing along the carousel, so CharacterIndex equals the
        // list index.
        for (var i = 0; i < SingletonBehavior<CharacterList>.Instance.Characters.Count; i++)
        {
            var playerModel = Instantiate(SingletonBehavior<CharacterList>.Instance.Characters[i]);
            _characters.Add(playerModel);
            playerModel.transform.parent = _characterHolder.transform;
            playerModel.transform.localScale = RegularScale * Vector3.one;
            // z of -1 puts the models in front of the holder; each sits one Spacing further than
            // the previous, on the side the holder moves away from.
            playerModel.transform.localPosition = new Vector3(-i * Spacing * DirectionFactor, 0f, -1);
            playerModel.transform.localRotation = Quaternion.LookRotation(LookDirection);

            // Applied to the whole hierarchy because a model's renderer sits on a child object, as
            // Reset's GetChild(0) shows.
            SetLayerRecursively(playerModel.gameObject, LayerMask.NameToLayer("NGUI"));
        }

        // The screen starts hidden; GuiBehaviour drops gestures while it is inactive, and
        // ShowCharacterSelection turns it on later.
        gameObject.SetActive(false);
    }

    private float _speed, _showTime;
    private bool _swiping;

    [SerializeField] 
    private UILabel characterInfo;

    public GameObject handTip;
    public GameObject wSpawner;
    public GameObject logo;

    private void Start()
    {
        // Centres the saved character. Unity delays Start until the object is first active, so
        // this runs once the screen is first shown.
        CharacterIndex = SIS.DBManager.GetPlayerData("playerspawner").AsInt;
    }

    public void Reset()
    {
        // OnTap compares against this to drop a tap that arrives within 0.1 s of showing.
        _showTime = Time.time;
        lightGame.SetActive(false);
        lightCharacterSelect.SetActive(true);

        int unlocked = 0;

        // Secret takes precedence over locked, and only unlocked models are counted. The material
        // goes on the first child's renderer, so each model needs a child at index 0 with a
        // Renderer.
        for (int i = 0; i < SingletonBehavior<CharacterList>.Instance.Characters.Count; i++)
        {
            if (_characters[i].secret && !_characters[i].unlocked)
            {
                _characters[i].transform.GetChild(0).GetComponent<Renderer>().material = secretMaterial;
            }
            else if (_characters[i].unlocked)
            {
                _characters[i].transform.GetChild(0).GetComponent<Renderer>().material = unlockedMaterial;
                unlocked++;
            }
            else
            {
                _characters[i].transform.GetChild(0).GetComponent<Renderer>().material = lockedMaterial;
            }
        }

        // For example, 3 unlocked out of 10 shows 3/10.
        characterInfo.text = unlocked + "/" + SingletonBehavior<CharacterList>.Instance.Characters.Count;
    }

    private int CharacterIndex
	{
		get 
		{
			// Rounds to the nearest model: with Spacing 1, position 2.4 selects index 2 and 2.6
			// selects index 3.
			return Mathf.RoundToInt(CarouselPosition / Spacing); 
		}
        set
        {
            CarouselPosition = value * Spacing;
        }
	}

	public PlayerModel SelectedCharacter
	{ 
		get 
		{ 
			// Stays in range once Update has clamped the position, since rounding then yields 0 to
			// Count - 1.
			return _characters[CharacterIndex]; 
		} 
	}

    private void Update()
    {
        var position = CarouselPosition;
        // Speed is in holder units per second, so movement does not depend on frame rate.
        position += _speed * Time.deltaTime;

        if (!_swiping)
        {
            // Braking applies only between swipes. The exponent makes the decay frame-rate
            // independent: with Deceleration 0.5 the speed halves every 0.1 s, however many frames
            // that spans.
            var brake = Mathf.Pow(1.0f - Deceleration, Time.deltaTime * 10f);
            _speed *= brake;
        }

        const float gravityPower = 0.2f;

        const float start = -gravityPower;

        // Soft walls sit just beyond the first and last models. With 5 characters and Spacing 1,
        // the position is held between -0.1999 and 4.1999, so rounding never leaves 0 to 4. The
        // 0.0001 keeps the clamped value inside the wall test, and hitting a wall stops the
        // motion.
        if (position <= -gravityPower * Spacing)
        {
            position = (start + 0.0001f) * Spacing;

            // We hit an invisible wall..
            _speed = 0;
        }

        var end = _characters.Count - ( 1 - gravityPower);
        if (position >= end * Spacing)
        {
            position = ( end - 0.0001f ) * Spacing;

            // We hit an invisible wall..
            _speed = 0; 
        }

        // Read before the holder moves, so the slide sound plays in each frame where the centred
        // index changes.
        var oldIndex = CharacterIndex;
        CarouselPosition = position;

	    if (oldIndex != CharacterIndex)
	    {
	        _soundEffect.PlayAtCamera();
	    }

        UpdateCharacters();


    }

    private void UpdateCharacters()
    {
        // Update character scales

        for (var i = 0; i < _characters.Count; i++)
        {
            // Eases each scale toward its target by Time.deltaTime * 10 of the remaining gap per
            // frame, so the centred model grows to HighlightedScale and the others shrink back.
            _characters[i].transform.localScale = Vector3.Lerp(_characters[i].transform.localScale,
                Vector3.one * (i == CharacterIndex ? HighlightedScale : RegularScale), Time.deltaTime * 10);
        }

        // Same precedence as Reset: a locked secret character shows only the lock button and hides
        // its name.
        if (SelectedCharacter.secret && !SelectedCharacter.unlocked)
        {
            _lockButton.SetActive(true);
            _buyButton.SetActive(false);
            _nameLabel.text = "SECRET";
        }
        else if (SelectedCharacter.unlocked)
        {
            _lockButton.SetActive(false);
            _buyButton.SetActive(false);

            _nameLabel.text = SelectedCharacter.Name;
        }
        else
        {
            _nameLabel.text = SelectedCharacter.Name;

            // Builds the identifier by lower-casing the name, removing spaces and prefixing the
            // bundle id and a dot, so "Red Fox" becomes bundleId.redfox. The buy button is active
            // only in this branch, so productId matches the character shown whenever it can be
            // pressed.
            productId = SelectedCharacter.Name.ToLower();
            productId = GameFunctions.bundleId + "." + productId.Replace(" ", string.Empty);

            _lockButton.SetActive(false);
            _buyButton.SetActive(true);
            // Price text comes from the first price entry of the store item with that identifier.
            var price = SIS.ShopManager.GetIAPItem(productId).price[0].text;

            if (price == "1")
            {
                _priceLabel.text = "Buy";
            }
            else
            {
                _priceLabel.text = price;
            }

            _priceLabel.text = string.Empty + SIS.ShopManager.GetIAPItem(productId).price[0].text;
        }
    }



    public void buyButtonPressed()
    {
        // Hands the purchase to the object named CharacterHandler by message, so that object must
        // be active in the scene.
        GameObject.Find("CharacterHandler").SendMessage("buyCharacter", productId);
    }

    protected override void OnSwipeEnd(Gesture gesture)
    {
        _swiping = false;
    }

    protected override void OnSwipeStart(Gesture gesture)
    {
        // While this flag is set, Update leaves the speed from OnWhileSwiping unbraked.
        _swiping = true;
    }

    protected override void OnWhileSwiping(Gesture gesture)
    {
        // Averages the new swipe velocity, with the direction sign applied, with the current speed
        // to smooth jitter.
        _speed = (gesture.velocity.x  * Power * DirectionFactor + _speed )/2;

        // Clamps the magnitude and keeps the sign. With Power 0.05 and direction Right, velocity.x
        // 200 gives -10; averaged with a speed of 0 that is -5, held at -4.
        if (Mathf.Abs(_speed) > MaxSpeed)
        {
            _speed = MaxSpeed * Mathf.Sign(_speed);
        }
    }

    protected override void OnTap(Gesture gesture)
    {
        if (Time.time - _showTime <= 0.1f)
        {
            //  A tap on the background for this menu follows directly from the tap that hide this menu:
            //  We don't want this method to react to those taps as it will close the window immediatly.
            return;
        }
        if (!SelectedCharacter.unlocked)
        {
            // Click on the model does nothing.
            return;
        }
        StartGame();
    }

    private void StartGame()
    {
        wSpawner.SetActive(true);
        logo.SetActive(true);
        // Gives the spawner the prefab, not the preview instance, chosen by the same index.
        PlayerSpawner.SelectedPlayer = SingletonBehavior<CharacterList>.Instance.Characters[CharacterIndex];
        lightCharacterSelect.SetActive(false);
        lightGame.SetActive(true);
        // Lighting is set before GuiController.StartGame activates the world.
        if (SelectedCharacter.nightMode)
        {
            SingletonBehavior<GuiController>.Instance.NightMode();
        }
        else
        {
			SingletonBehavior<GuiController>.Instance.DayMode();
        }

        SingletonBehavior<GuiController>.Instance.StartGame();
    }

    public void backButton()
    {
        // Mirrors StartGame's light swap but returns to the main menu without choosing a
        // character.
        lightCharacterSelect.SetActive(false);
        lightGame.SetActive(true);
        SingletonBehavior<GuiController>.Instance.ShowMainMenu();
        handTip.SetActive(true);
        wSpawner.SetActive(true);
        logo.SetActive(true);
    }
}
