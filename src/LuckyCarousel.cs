using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Exposes the logic for a specific minigame ("The Lucky Draw") in which the player can win different animal costumes.
/// This is a very specialized and largely unreusable class, and for good reasons.
/// </summary>
public class LuckyCarousel : GuiBehaviour<LuckyCarousel> {	
	[Tooltip("How fast the carousel winds down after being set in motion.")]
	[SerializeField, Header("Carousel speed")]
	private float Deceleration;
	
	[Tooltip("The object that holds all the character models when they're being displayed."), SerializeField, Header("Misc")]
	private GameObject _characterHolder;
	
	[Tooltip("The label that holds the name of the currently selected model."), SerializeField]
	private UILabel _nameLabel;
	
	[SerializeField, Tooltip("The sound effect to play when a character slides past.")]
	private AudioClip _soundEffect;
	
	[Tooltip("The light source that will be used when on the character selection screen."), SerializeField]
	private GameObject lightCharacterSelect;
	
	[Tooltip("The light source that will be used in the game proper, when the character selection screen is hidden."), SerializeField]
	private GameObject lightGame;
	
	/// <summary>
	/// The clockwork speed/velocity of the carousel. Set randomly during every run.
	/// </summary>
	private float _currentSpeed;
	
	/// <summary>
	/// Is the carousel running?
	/// </summary>
	private bool carouselActive;
	
	[SerializeField]
	private Material unlockedMaterial, lockedMaterial;
	
	/// <summary>
	/// How many animal models exists.
	/// </summary>
	private int antallCharacters;

	/// <summary>
	/// How fast the carousel starts spinning.
	/// </summary>
	public float Speed = 8;
	
	/// <summary>
	/// The randomness inherent in the carousel.
	/// </summary>
	public float Randomness = 0.2f;

	/// <summary>
	/// How big an unselected character is.
	/// </summary>
	[Tooltip("How big an unselected character is."), Header("Character Preview"), SerializeField]
	private float RegularScale = 0.04f;
	
	/// <summary>
	/// How big a selected character is.
	/// </summary>
	[Tooltip("How big a selected character is."), SerializeField]
	private float HighlightedScale = 0.08f;
	
	/// <summary>
	/// Which direction the character will look.
	/// </summary>
	[Tooltip("Which direction the character will look."), SerializeField]
	private Vector3 LookDirection = new Vector3(-0.3f, -0.3f, 1);
	
	/// <summary>
	/// How far distanced two adjacent models will be.
	/// </summary>
	[Tooltip("How far distanced two adjacent models will be."), SerializeField]
	private float Spacing = 1;
	
	/// <summary>
	/// The list of character models instantiated once.
	/// </summary>
	private readonly List<PlayerModel> _characters = new List<PlayerModel>();
	
	/// <summary>
	/// Set when the carousel starts decelerating, invalid until then.
	/// </summary>
	private float _endPos = float.NaN;

	private string lastCharacter = string.Empty;

	/// <summary>
	/// Builds one preview model per non-secret character, so preview indices differ from
	/// CharacterList indices whenever a secret character precedes a visible one.
	/// </summary>
	protected override void Awake() {
		base.Awake();
		var models = SingletonBehavior<CharacterList>.Instance.Characters;
		var ix = 0;
		for (var i = 0; i < models.Count; i++) {
			if (models[i].secret)
				continue;
			
			// create model
			CreateModel(models[i], ix);
			ix++;
		}
		// Counts only the created models; Reset shuffles exactly this many entries of _characters.
		antallCharacters = ix;
		
		// hide character views
		gameObject.transform.GetChild(0).gameObject.SetActive(false);
	}

	/// <summary>
	/// Creates the specified model instance, and positions it at the specified place, with the provided spacing.
	/// </summary>
	void CreateModel (PlayerModel model, int pos) {
		var instance = Instantiate(model);
		_characters.Add(instance);
		instance.transform.parent = _characterHolder.transform;
		instance.transform.localScale = RegularScale * Vector3.one;
		// Models line up along positive local X, one Spacing apart, so scrolling the holder along
		// negative X brings index pos to the marker.
		instance.transform.localPosition = new Vector3(pos * Spacing, 0, 5);
		instance.transform.localRotation = Quaternion.LookRotation(LookDirection);
		if(instance.unlocked) {
			instance.transform.GetChild(0).GetComponent<Renderer>().material = unlockedMaterial;
		} else {
			instance.transform.GetChild(0).GetComponent<Renderer>().material = lockedMaterial;
		}
		SetLayerRecursively(instance.gameObject, LayerMask.NameToLayer("NGUI"));
	}

	/// <summary>
	/// Returns the index of the character at the selection marker at any given time.
	/// </summary>
	/// <value>The character index.</value>
	private int CharacterIndex {
		get {
			// Rounds to the nearest slot, e.g. position 2.6 with Spacing 1 gives index 3; there is
			// no bounds check, so the position must stay within the model range.
			return Mathf.RoundToInt(CarouselPosition/Spacing);
		}
	}

	/// <summary>
	/// Gets or sets the scroll state of the carousel.
	/// </summary>
	/// <value>The position of the carousel.</value>
	private float CarouselPosition {
		// The holder moves opposite to the models, so a positive carousel position means the
		// holder sits at negative local X.
		get { return -_characterHolder.transform.localPosition.x; }
		set {
			_characterHolder.transform.localPosition = value*Vector3.left;
		}
	}

	/// <summary>
	/// Gets the currently selected character, if the carousel is stopped.
	/// </summary>
	/// <value>The selected character.</value>
	public PlayerModel SelectedCharacter {
		get { return _characters[CharacterIndex]; }
	}

    /// <summary>
	/// Sends the results and moves/deccelerate the carousel.
	/// </summary>
	private void Update() {
        var position = CarouselPosition;

        if (carouselActive) {
            if (Mathf.Abs(_currentSpeed) >= 1) {
                position += _currentSpeed * Time.deltaTime;
                // Frame-rate independent decay: with Deceleration 0.1 and a 0.1 s frame, speed is
                // multiplied by 0.9^1 = 0.9, which matches ten 0.01 s frames.
                var deceleration = Mathf.Pow(1 - Deceleration, Time.deltaTime * 10);
                _currentSpeed *= deceleration;
                // Wraps at three quarters of the row so the marker stays over existing models
                // while spinning; with 8 models and Spacing 1, position 6.2 becomes 0.2.
                if (position >= _characters.Count * Spacing * 0.75f) {
                    position -= _characters.Count * Spacing * 0.75f;
                }
            }
            else {
                // The stop target is latched once per run, two slots beyond the slot below the
                // current position, e.g. position 3.4 with Spacing 1 stops at 5.
                if (float.IsNaN(_endPos))
                    _endPos = (int)(position / Spacing + 2) * Spacing;
                // Creeps toward the target at one unit per second and stops within a tenth of a
                // slot, which is where the rounded index is read.
                if (Mathf.Abs(position - _endPos) > Spacing / 10f) {
                    position = Mathf.MoveTowards(position, _endPos, Time.deltaTime);
                } else {
                    // Captured before the loop below marks the winner unlocked, so the player is
                    // only switched when the winning character was previously locked.
                    var wasUnlocked = SelectedCharacter.unlocked;
                    for (int i = 0; i < _characters.Count; i++) {
                        // Matches by name, so every preview sharing the winner's name is unlocked
                        // at once.
                        if (_characters[i].Name == SelectedCharacter.Name) {
                            _characters[i].transform.GetChild(0).GetComponent<Renderer>().material = unlockedMaterial;
                            _characters[i].unlocked = true;
                        }
                    }
                    
                    GameObject.Find("CarouselControl").SendMessage("resultCarousel", SelectedCharacter.Name);
                    if(!wasUnlocked) {
                        var ix1 = CharacterIndex;
                        var ix2 = CharacterIndex;
                        // The preview index does not map onto CharacterList because secret entries
                        // are skipped, so the matching model is found by name; the last match
                        // wins, and the current index is kept if nothing matches.
                        for (ix2 = 0; ix2 < SingletonBehavior<CharacterList>.Instance.Characters.Count; ix2++) {
                            if(SingletonBehavior<CharacterList>.Instance.Characters[ix2].Name == SelectedCharacter.Name) {
                                ix1 = ix2;
                            }
                        }
                    
                        PlayerSpawner.SelectedPlayer = SingletonBehavior<CharacterList>.Instance.Characters[ix1];
                        if(SelectedCharacter.nightMode) {
                            SingletonBehavior<GuiController>.Instance.NightMode();
                        } else {
                            SingletonBehavior<GuiController>.Instance.DayMode();
                        }
                    }
                    carouselActive = false;
                }
            }

            // The sound plays once per slot boundary crossed during a frame, compared before and
            // after the position is applied.
            var old = CharacterIndex;
            CarouselPosition = position;
            if (old != CharacterIndex) {
                _soundEffect.PlayAtCamera();
            }

            UpdateCharacters();
        }
    }

	/// <summary>
	/// Updates the carousel model scale, and updates the currently selected character name.
	/// </summary>
	private void UpdateCharacters () {	
		for (int i = 0; i < _characters.Count; i++) {
			// Eases each model's scale toward its target by a factor of deltaTime*10 per frame, so
			// the highlight grows gradually instead of snapping.
			_characters[i].transform.localScale = Vector3.Lerp(_characters[i].transform.localScale, Vector3.one * (i == CharacterIndex? HighlightedScale: RegularScale), Time.deltaTime * 10);
		}
		if(SelectedCharacter.unlocked) {
			_nameLabel.text = SelectedCharacter.Name;
		} else {
			// Locked characters keep their names hidden.
			_nameLabel.text = "??????";
		}
	}

	/// <summary>
	/// Resets the carousel and starts spinning. Redistributes the animal models across the carousel.
	/// </summary>
	public void Reset() {
        lightGame.SetActive(false);
        lightCharacterSelect.SetActive(true);

		// Starting speed varies by plus or minus Randomness as a fraction, e.g. Speed 8 and
		// Randomness 0.2 give a value between 6.4 and 9.6.
		_currentSpeed = Speed * (1 + Random.Range(-Randomness, Randomness));
		CarouselPosition = 0;
		// Clears the latched stop target so Update computes a new one for this spin.
		_endPos = float.NaN;
		
		var hit = new int[antallCharacters];
		var models = new PlayerModel[antallCharacters];
		for(int i = 0; i < antallCharacters; i++) {
			hit[i] = 0;
			if(_characters[i].unlocked) {
				_characters[i].transform.GetChild(0).GetComponent<Renderer>().material = unlockedMaterial;
			} else {
				_characters[i].transform.GetChild(0).GetComponent<Renderer>().material = lockedMaterial;
			}
			models[i] = _characters[i];
		}

		// Random permutation by rejection: each model draws slots until it finds a free one, and
		// every slot gets exactly one model. Later draws retry more often as fewer slots remain
		// free.
		for(int i = 0; i < antallCharacters; i++) {
			//trekk en random indeks
			var indeks = Random.Range(0, antallCharacters);
			while(hit[indeks] == 1) {
				indeks = Random.Range(0, antallCharacters);
			}
			
			_characters[indeks] = models[i];
			// Moves the model to match its new slot, so CharacterIndex keeps addressing the model
			// that is shown there.
			_characters[indeks].transform.localPosition = new Vector3(indeks * Spacing, 0, 5);
			hit[indeks] = 1;
		}
		// Set last, so Update only runs after the shuffle and the position reset are complete.
		carouselActive = true;
	}

	/// <summary>
	/// Swaps the lights back to match the game view before the main menu is shown.
	/// </summary>
	public void backButton() {
        lightCharacterSelect.SetActive(false);
        lightGame.SetActive(true);
        SingletonBehavior<GuiController>.Instance.ShowMainMenu();
	}
}
