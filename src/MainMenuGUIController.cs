/*
 * Runs the main menu: it switches between shop, options, help and score panels, fills a swipe
 * carousel with point packages, upgrades, items or skins, and shows the selected entry's text,
 * price, level and buy or lock buttons. Presses arrive in ButtonPressed as action strings. Many
 * cases rewrite the action strings on the buy button or on the shared confirm popup, so a later
 * press comes back into another case; for example, BuyUpgrade points the popup's confirm at
 * "ExecuteBuy". SetState rebuilds the carousel through InitSwipeContainer before
 * SetItemDescriptionArea reads its active element. Any change to points is followed by UpdateInfo,
 * which refreshes the coin and level labels.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class MainMenuGUIController : AXMenuActionListener {
    /// <summary>
    /// Options is assigned on every enable, and Score hides the carousel in Start.
    /// </summary>
    public enum MenuStates{Shop,Options,Help,Score}

    public SceneManager sceneManager;

    public GameObject shopMenu;
    public GameObject optionsMenu;
    public GameObject helpMenu;
    public GameObject scoreScreen;

    public GameObject animationHelper;

    public XMenuButton openFeintButton;

    public XMenuSwipeContainer swipeContainer;
    public GameObject swipeElementPrefab;

    /// <summary>
    /// Chooses which catalogue InitSwipeContainer builds when SetState(Shop) runs. The tab buttons
    /// set it before calling SetState, and SetItemDescriptionArea switches to the skin layout when
    /// it is Skin.
    /// </summary>
    private ShopItemType shopItemType = ShopItemType.Upgrade;
    /// <summary>
    /// Holds the last state applied by SetState. OnEnable resets it to Options, and SetState(Shop)
    /// compares against it to decide whether to move the carousel and refresh the description.
    /// </summary>
    private MenuStates state;

    public GameObject buttonSoundOn;
    public GameObject buttonSoundOff;
    public GameObject buttonMusicOn;
    public GameObject buttonMusicOff;

    public GameObject buttonGerman;
    public GameObject buttonEnglish;

    public GameObject confirmPopup;

    public AudioClip clickSound;
    public AudioClip itemPurchasedSound;

    /// <summary>
    /// Lock overlay that stays visible while IsLocked reports the next level as locked; its
    /// "ButtonLock3" action opens the unlock popup. OnEnable also treats a null value as the sign
    /// that InitReferences has not run yet.
    /// </summary>
    XMenuButton buyLockedButton;
    XMenuButton buyButton;
    /// <summary>
    /// The item resolved by the lock button. It is kept until the popup's "ConfirmUnlock" press
    /// reads its unlock text and price.
    /// </summary>
    ShopItem selectedItem;

    XMenuLabel itemDescriptionLabel;
    XMenuLabel coinsLabel;
    XMenuLabel levelLabel;
    XMenuLabel loadingLabel;
    XMenuLabel costLabel;

    /// <summary>
    /// Optional: every use is null-checked, so the menu still works when no wrapper object is in
    /// the scene.
    /// </summary>
    TapjoyWrapper tapjoy;

    // Found on activation, since StartMenu may ask for the featured ad before Start runs.
    void Awake(){
        tapjoy = (TapjoyWrapper)FindObjectOfType(typeof(TapjoyWrapper));
    }

    void Start(){
        if(tapjoy!=null){
            // Points granted by the wrapper arrive in HandleTapPointsReceived.
            tapjoy.TapPointsReceived+=new EventHandler<TapPointsEvent>(HandleTapPointsReceived);
        }

        // Each setting is assigned to itself so that its property setter runs with the stored
        // value.
        DragonDefenderGameData.Instance.IsMusicActive = DragonDefenderGameData.Instance.IsMusicActive;
        DragonDefenderGameData.Instance.IsSoundActive = DragonDefenderGameData.Instance.IsSoundActive;

        // Start always builds the point-package list first, whatever shopItemType holds.
        InitSwipeContainer(ShopItemType.InApp);
        swipeContainer.ActiveElementChanged+=new EventHandler(HandleSwipeContainerActiveElementChanged);
        // The XMenuController sound flag is cleared while the carousel jumps to position 5, then
        // set back to the saved sound setting.
        XMenuController.isSoundOn = false;
        swipeContainer.SetPosition(5);
        XMenuController.isSoundOn = DragonDefenderGameData.Instance.IsSoundActive;
        
        Shop.RegisterMenuController(this);
        UpdateInfo();

        // OnEnable has already set state to Options, so the carousel is hidden here only when
        // SetState(Score) ran between OnEnable and Start.
        if(state==MenuStates.Score){
            swipeContainer.gameObject.SetActiveRecursively(false);
        }
    }

    /// <summary>
    /// On resume, and not on pause, it asks the wrapper to refresh its point balance.
    /// </summary>
    void OnApplicationPause(bool isPaused){
        if(!isPaused){
            if(tapjoy!=null){
                tapjoy.UpdateTapjoyPoints();
            }
        }
    }

    public void ShowFeaturedAd(){
        if(tapjoy!=null){
            tapjoy.ShowFeaturedApp();
        }
    }

    void HandleTapPointsReceived (object sender, TapPointsEvent e){
        // Only positive grants are applied. Points are added, saved at once and shown; zero or
        // negative grants change nothing.
        if(e.points>0){
            DragonDefenderGameData.Instance.UpgradePoints+=e.points;
            DragonDefenderGameData.Instance.Save();
            UpdateInfo();
        }
    }

    void HandleSwipeContainerActiveElementChanged (object sender, EventArgs e){
        // Runs on every change of the carousel's active element, so the description area always
        // follows the centred entry.
        XMenuSwipeContainer container = sender as XMenuSwipeContainer;
        SetItemDescriptionArea(container);
    }

    /// <summary>
    /// Three kinds of active data are handled: null means the offer-wall entry appended last by
    /// InitSwipeContainer, a ShopItem means an upgrade, item or skin, and anything else is treated
    /// as an UpgradePackageData point package. The buy button is re-enabled first because the
    /// max-level branch disables it.
    /// </summary>
    void SetItemDescriptionArea(XMenuSwipeContainer container){
        buyButton.IsActive = true;
        // The offer-wall entry reroutes the buy button to "ButtonMoreGames" and returns before the
        // tinting loop.
        if(container.ActiveElement.data!=null){
            itemDescriptionLabel.Text = (container.ActiveElement.data as AShopItem).Text;
        }else{
            itemDescriptionLabel.Text = GameDictionary.GetKey(DictKey.OfferwallDescription);
            buyLockedButton.gameObject.SetActiveRecursively(false);
            buyButton.action = "ButtonMoreGames";
            buyButton.Text="Free!";
            costLabel.Text="-";
            return;
        }
        
        // Every ShopItem element is tinted: skins use material 4; MultiBonus, MilfHunter and
        // MotherReset use 2 while MoreBalls is at level 0; ClearScreen uses 2 while MoreBalls is
        // below 2; all others use 0. For example, at MoreBalls level 1, ClearScreen gets 2 and
        // MultiBonus gets 0. Package elements are skipped and keep material 1 from
        // InitSwipeContainer.
        foreach(XMenuSwipeElement el in swipeContainer.swipeElements){
            ShopItem i = el.data as ShopItem;
            if(i==null)continue;
            int m = 0;
            if(i.upgradeType!=UpgradeType.Skin){
                switch(i.upgradeType){
                    case UpgradeType.MultiBonus:
                    case UpgradeType.MilfHunter:
                    case UpgradeType.MotherReset: 
                        if(Upgrades.UpgradeLevels[UpgradeType.MoreBalls]==0){
                            m = 2;
                        }
                        break;
                    case UpgradeType.ClearScreen:
                        if(Upgrades.UpgradeLevels[UpgradeType.MoreBalls]<2){
                            m = 2;
                        }
                        break;
                }        
            }else{
                m = 4;
            }
            el.SetMaterial(m);
        }

        
        if(container.ActiveElement.data is ShopItem){
            buyButton.action = "ButtonBuyNow";

            UpgradeType upgradeType = (container.ActiveElement.data as ShopItem).upgradeType;
            ShopItem i = container.ActiveElement.data as ShopItem;
            int currentLevel = 0;
            int maxLevel = 0;
            // currentLevel is the next level to buy: the owned level plus one. With level 2 owned,
            // currentLevel is 3, the level display gets SetLevel(max, 2), the description comes
            // from entry 2, and the price and button text come from entry 3 if it exists.
            currentLevel = Upgrades.UpgradeLevels[upgradeType]+1;
            maxLevel = Upgrades.GetMaxUpgradeLevel(upgradeType);
            
            if(buyButton.gameObject.active){
                buyButton.transform.Find("UpgradeLevels").GetComponent<UpgradeLevelDisplay>().SetLevel(maxLevel,currentLevel-1);
            }else if(buyButton.gameObject.active){
                buyButton.GetComponentInChildren<UpgradeLevelDisplay>().SetLevel(maxLevel,currentLevel-1);
            }
            // A skin has three cases: already equipped (no action, cost shown as 0), owned but not
            // worn ("Equip", cost 0), or not owned ("Buy" with its price).
            if(shopItemType == ShopItemType.Skin){
                itemDescriptionLabel.Text = i.Text;
                buyButton.action = "ButtonBuyNow";
                
                string buttonText = string.Empty;
                if(DragonDefenderGameData.Instance.ActiveSkins[i.bodypart]==i.style){
                    buttonText = GameDictionary.GetKey(DictKey.Equipped);
                    buyButton.transform.Find("Costs").GetComponent<XMenuLabel>().Text = "0";
                    buyButton.action = string.Empty;
                }else if(DragonDefenderGameData.Instance.AvailableSkins[i.bodypart].Contains(i.style)){
                    buttonText = GameDictionary.GetKey(DictKey.Equip);
                    buyButton.transform.Find("Costs").GetComponent<XMenuLabel>().Text = "0";
                    buyButton.action = "Equip";
                }else{
                    buttonText = GameDictionary.GetKey(DictKey.Buy);
                    buyButton.transform.Find("Costs").GetComponent<XMenuLabel>().Text = i.costs.ToString("0.#");
                }
                buyButton.Text=buttonText;
                buyLockedButton.gameObject.SetActiveRecursively(false);
            }else{
                // The description shows the entry for the owned level (currentLevel-1).
                itemDescriptionLabel.Text = ItemDB.Items[ItemUpgradeType.Upgrade][upgradeType][currentLevel-1].Text;
                if(i.shopItemType!= ShopItemType.Skin){
                // A next-level entry exists only below the maximum; otherwise the max-level branch
                // below runs.
                if(ItemDB.Items[ItemUpgradeType.Upgrade][upgradeType].ContainsKey(currentLevel)){
                    
                    i = ItemDB.Items[ItemUpgradeType.Upgrade][upgradeType][currentLevel];
                    float val = i.value;
                    // Button texts containing % show the value as a percentage, so a value of
                    // 0.125 becomes 12.5 under the "0.#" format, and that string replaces the
                    // <value> tag.
                    if(i.ButtonText.Contains("%")){
                        val*=100;
                    }
                    string t = i.ButtonText.Replace("<value>",val.ToString("0.#"));
                    buyButton.Text = t;
                    buyButton.Text = t;

                        // Both paths end with the lock overlay visible exactly when the next level
                        // is locked.
                        if(!buyButton.gameObject.active){
                            buyLockedButton.gameObject.SetActiveRecursively(false);
                            buyLockedButton.gameObject.SetActiveRecursively(IsLocked(i));
                        }else{
                            buyLockedButton.gameObject.SetActiveRecursively(IsLocked(i));
                        }
                        buyButton.transform.Find("Costs").GetComponent<XMenuLabel>().Text = i.costs.ToString("0.#"); 
                    }else{
                        //max level reached
                        buyLockedButton.gameObject.SetActiveRecursively(false);
                        buyLockedButton.gameObject.SetActiveRecursively(false);
                        buyButton.IsActive = false;
                        // At max level, ClearScreen shows "Unlocked" when Upgrades.NumShotSlots
                        // equals 5 and "Unlock" otherwise; every other upgrade shows the max-level
                        // text.
                        if(upgradeType == UpgradeType.ClearScreen){
                            if(Upgrades.NumShotSlots==5){
                                buyButton.Text = "Unlocked";
                            }else{
                                buyButton.Text = "Unlock";
                            }
                        }else{
                            buyButton.Text = GameDictionary.GetKey(DictKey.MaxLevel);
                        }
                        buyButton.transform.Find("Costs").GetComponent<XMenuLabel>().Text = "-"; 
                        buyButton.IsActive = false;
                    }
                }
            }
        }else{
            
            // For a point package, the cost label shows "+" and the package value, and the level
            // display is cleared with SetLevel(0,0).
            buyButton.Text = GameDictionary.GetKey(DictKey.ButtonBuyNow);
            buyButton.action = "ButtonBuyNow";
            costLabel.GetComponent<XMenuLabel>().Text = "+"+(container.ActiveElement.data as UpgradePackageData).value.ToString();
            buyButton.transform.Find("UpgradeLevels").GetComponent<UpgradeLevelDisplay>().SetLevel(0,0);

            buyLockedButton.gameObject.SetActiveRecursively(false);
        }
    }

    /// <summary>
    /// The tags in UnlockText are tested in order, and the first tag whose test runs decides.
    /// &lt;slots&gt; locks the item while the MoreBalls level is below neededPlayerLevel.
    /// &lt;itemslots&gt; locks it while ItemSlots is at level 0; if ItemSlots is already 1 or more,
    /// the check falls through to "level". "level" locks the item only while the player level is
    /// below neededPlayerLevel and the unlocked level for its type is below item.level, so meeting
    /// either condition removes the lock. A null text means unlocked.
    /// </summary>
    bool IsLocked(ShopItem item){
        bool locked = false;
        if(item.UnlockText!=null){
            if(item.UnlockText.Contains("<slots>")){
                locked = Upgrades.UpgradeLevels[UpgradeType.MoreBalls]<item.neededPlayerLevel;
            }else if(item.UnlockText.Contains("<itemslots>") && Upgrades.UpgradeLevels[UpgradeType.ItemSlots]<1){
                locked = true;
            }else if(item.UnlockText.Contains("level")){
                locked = DragonDefenderGameData.Instance.PlayerLevel < item.neededPlayerLevel;
                locked = locked && DragonDefenderGameData.Instance.UnlockedUpgrades[item.type][item.upgradeType]<item.level;
            }
        }
        return locked;
    }

    /// <summary>
    /// The child paths must match the scene hierarchy. If a child is missing, Find returns null and
    /// the chained GetComponent call throws.
    /// </summary>
    void InitReferences(){
        Transform area = transform.Find("AnimationHelper/ShopMenu/DescriptionArea");
        itemDescriptionLabel = area.Find("ShopItemDescription").GetComponent<XMenuLabel>();
        buyButton = area.Find("ButtonUpgradeSingle").GetComponent<XMenuButton>();
        buyLockedButton = area.Find("ButtonLock3").GetComponent<XMenuButton>();
        coinsLabel = transform.Find("AnimationHelper/LabelCoins").GetComponent<XMenuLabel>();
        levelLabel = transform.Find("AnimationHelper/LabelLevel").GetComponent<XMenuLabel>();
        loadingLabel = transform.Find("LabelLoading").GetComponent<XMenuLabel>();
        costLabel = buyButton.transform.Find("Costs").GetComponent<XMenuLabel>();
    }

    /// <summary>
    /// Runs on every activation and before Start, so the labels Start uses are already found. The
    /// lookup itself happens only once.
    /// </summary>
    void OnEnable(){
        if(buyLockedButton==null){
            InitReferences();
        }
        state = MenuStates.Options;
        // SetItemDescriptionArea reads the active element, so it is skipped while the carousel is
        // empty.
        if(swipeContainer.swipeElements.Count>0){
            SetItemDescriptionArea(swipeContainer);
        }
    }

    public void ShowRateGamePopup(){
        // The time of showing is stored before the popup opens. Its confirm button routes to
        // "ButtonRateGame".
        DragonDefenderGameData.Instance.lastRatePopupTime = DateTime.Now;
        SetPopup(GameDictionary.GetKey(DictKey.RateUs), "ButtonRateGame", "ClosePopup", DictKey.ButtonOk, DictKey.ButtonCancel,false);
    }

    /// <summary>
    /// Rebuilds the carousel from scratch for one catalogue, then calls InitializeElements. The old
    /// elements are destroyed and the list is cleared so that no stale entry remains.
    /// </summary>
    void InitSwipeContainer(ShopItemType type){
        Debug.Log("init "+type);
        foreach(XMenuSwipeElement element in swipeContainer.swipeElements){
            Destroy(element.gameObject);
        }
        // Unity's Destroy takes effect at the end of the frame, so the list is emptied explicitly
        // here.
        swipeContainer.swipeElements.Clear();

        ShopItem i = null;
        XMenuSwipeElement el = null;

        if(type == ShopItemType.InApp){
            List<UpgradePackageData> offers = new List<UpgradePackageData>();
            foreach(UpgradePackage package in Shop.ShopItems.Keys){
                offers.Add(Shop.ShopItems[package]);
            }
            // Sort uses UpgradePackageData's default comparison, and Reverse flips the result into
            // the opposite order.
            offers.Sort();
            offers.Reverse();
            
            foreach(UpgradePackageData offer in offers){
                GameObject g = (GameObject)Instantiate(swipeElementPrefab);
                el = g.GetComponent<XMenuSwipeElement>();
                el.data = offer;
                el.GetComponent<XMenuButton>().action = "None";
                MenuAsset ma = el.GetComponentInChildren<MenuAsset>();
                // Each UpgradePackage name must also exist in MenuAssetName, or Enum.Parse throws.
                ma.assetName = (MenuAssetName)Enum.Parse(typeof(MenuAssetName),offer.package.ToString());
                ma.UpdateUVs();
                el.SetMaterial(1);
                swipeContainer.swipeElements.Add(el);
            }

            // The offer-wall element is added last, and its data is left unset;
            // SetItemDescriptionArea recognises it by that null data.
            GameObject go = (GameObject)Instantiate(swipeElementPrefab);
            el = go.GetComponent<XMenuSwipeElement>();
            el.GetComponent<XMenuButton>().action = "None";
            MenuAsset ms = el.GetComponentInChildren<MenuAsset>();
            ms.assetName = MenuAssetName.Offerwall;
            ms.UpdateUVs();
            el.SetMaterial(1);
            swipeContainer.swipeElements.Add(el);
        }else if(type == ShopItemType.Skin){
            // Skins appear in the order ItemDB.Skins holds them.
            foreach(ShopItem item in ItemDB.Skins) {
                AddSwipeElement(item);
            }
        }else{
            // Only level 0 of each upgrade represents it in the list; skins have their own tab.
            foreach(UpgradeType val in Enum.GetValues(typeof(UpgradeType))){
                if(val==UpgradeType.Skin){
                    continue;
                }
                // The level-0 entry stands for each upgrade type. Its shopItemType decides whether
                // that type appears in the Upgrade tab or the Item tab.
                i = ItemDB.Items[ItemUpgradeType.Upgrade][val][0];
                if(i.shopItemType == type){
                    AddSwipeElement(i);
                }
            }
        }
        swipeContainer.InitializeElements();
    }

    /// <summary>
    /// Picks the sprite by name: the upgrade type's name for upgrades, or "Skin" plus bodypart plus
    /// style for skins, so style 2 of a body part named X gives "SkinX2". UpdateUVs runs after the
    /// name is set so the sprite is applied.
    /// </summary>
    void AddSwipeElement(ShopItem shopItem){
        GameObject g = (GameObject)Instantiate(swipeElementPrefab);
        XMenuSwipeElement el = g.GetComponent<XMenuSwipeElement>();

        el.data = shopItem;
        
        if(shopItem.shopItemType!=ShopItemType.Skin){
            el.GetComponentInChildren<MenuAsset>().assetName = (MenuAssetName)Enum.Parse(typeof(MenuAssetName),shopItem.upgradeType.ToString());
        }else{
            string temp = "Skin"+shopItem.bodypart+shopItem.style;
            MenuAsset ma = el.GetComponentInChildren<MenuAsset>();
            ma.assetName = (MenuAssetName)Enum.Parse(typeof(MenuAssetName),temp);
            // Skins are drawn 1.3 times larger and with material 4.
            ma.transform.localScale*=1.3f;
            el.SetMaterial(4);
        }
        el.GetComponentInChildren<MenuAsset>().UpdateUVs();
        swipeContainer.swipeElements.Add(el);
        
    }

    public void UpdateInfo(){
        coinsLabel.Text = string.Empty+DragonDefenderGameData.Instance.UpgradePoints;
        levelLabel.Text = string.Empty+DragonDefenderGameData.Instance.PlayerLevel;
    }

    /// <summary>
    /// Opens the rating page for Android or iPhone; on other platforms no page opens, but the
    /// one-time reward below still applies.
    /// </summary>
    void RateGame(){
        switch(Application.platform){
            case RuntimePlatform.Android:
                Debug.Log("rate dragonDefender");
                BillingWrapper.Instance.RateGame("YOUR_ANDROID_PACKAGE_NAME");
            break;
            case RuntimePlatform.IPhonePlayer:
            BillingWrapper.Instance.RateGame("YOUR_APPSTORE_APP_ID"); //dragonDefender
            break;
        }
        
        // The didRateGame flag makes sure the points reward is granted only once.
        if(!DragonDefenderGameData.Instance.didRateGame){
            DragonDefenderGameData.Instance.UpgradePoints+=Preferences.Prefs.upForRateGame;
            DragonDefenderGameData.Instance.didRateGame = true;
            UpdateInfo();
        }
    }

    public override void ButtonPressed (XMenuButton button){
        // Carousel elements carry the action "None", so only real buttons play the click. Actions
        // with no matching case only play the click.
        if(button.action != "None"){
            SoundManager.Instance.Play(clickSound, 30);
        }
        switch(button.action){
            case "ButtonHP":
                BillingWrapper.Instance.OpenURL("http://promo.example/home");
                break;
            case "HPBanner":
                BillingWrapper.Instance.OpenURL("http://promo.example/home");
                break;
            case "ButtonContinue":
                scoreScreen.animation.Play("ScoreScreenOut");
                break;
            case "ButtonFacebook":
                BillingWrapper.Instance.OpenURL("https://www.facebook.com/example.studio");
                // The like reward is granted once, guarded by didFacebookLike.
                if(!DragonDefenderGameData.Instance.didFacebookLike){
                    DragonDefenderGameData.Instance.didFacebookLike = true;
                    DragonDefenderGameData.Instance.UpgradePoints+=Preferences.Prefs.upForFacebookLike;
                    UpdateInfo();
                }
            break;
            case "ButtonFree":
                if(tapjoy!=null){
                    tapjoy.ShowOfferWall();
                }
                break;
            case "ButtonPlay":
                sceneManager.TransitionToGame();
                break;
            case "ButtonRateGame":
                RateGame();
                break;
            case "ButtonShop":
                // SetState rebuilds the carousel for the new type first, then the view jumps to
                // the first element and the description is redrawn.
                shopItemType = ShopItemType.InApp;
                SetState(MenuStates.Shop);
                swipeContainer.ActiveElementIndex = 0;
                SetItemDescriptionArea(swipeContainer);
            break;
            case "ButtonSkins":
                shopItemType = ShopItemType.Skin;
                SetState(MenuStates.Shop);
                swipeContainer.ActiveElementIndex = 0;
                SetItemDescriptionArea(swipeContainer);
            break;
            case "ButtonOptions":
                // This button toggles between Options and Shop.
                if(state != MenuStates.Options){

                    SetState(MenuStates.Options);
                }else{
                    SetState(MenuStates.Shop);
                }
                break;
            case "ButtonOpenFeint":
                    if(SceneManager.openFeint!=null){
                        SceneManager.openFeint.OpenDashboard();
                    }
                break;
            case "ButtonHelp":
                    // Clearing the tutorial flag and starting the game replays the tutorial.
                    DragonDefenderGameData.Instance.didWatchTutorial = false;
                    sceneManager.TransitionToGame();
                    break;
            case "ButtonLock3":
                // Marks the item as an Upgrade, then lets Shop.GetCurrentItem resolve it to the
                // current level's entry, whose unlock text and needs are used.
                selectedItem = swipeContainer.ActiveElement.data as ShopItem;
                selectedItem.type = ItemUpgradeType.Upgrade;
                selectedItem = Shop.GetCurrentItem(selectedItem) as ShopItem;
                // <level> and <slots> are both filled with neededPlayerLevel, <points> with
                // neededUpgradePoints, and <itemslots> is removed.
                string text = selectedItem.UnlockText.Replace("<level>",selectedItem.neededPlayerLevel.ToString()).Replace("<points>",selectedItem.neededUpgradePoints.ToString());
                text = text.Replace("<itemslots>",string.Empty);
                text = text.Replace("<slots>",selectedItem.neededPlayerLevel.ToString());
                SetPopup(text,"ConfirmUnlock","CancelUnlockUpgrade", DictKey.ButtonUnlock, DictKey.ButtonCancel,false);
                SetItemDescriptionArea(swipeContainer);
                break;
            case "ButtonMoreGames":
                if(tapjoy!=null){
                    tapjoy.ShowOfferWall();
                }
                break;
            case "ButtonUpgrades":
                shopItemType = ShopItemType.Upgrade;
                SetState(MenuStates.Shop);
                swipeContainer.ActiveElementIndex = 0;
                break;
            case "ButtonItems":
                shopItemType = ShopItemType.Item;
                SetState(MenuStates.Shop);
                swipeContainer.ActiveElementIndex = 0;
                break;
            case "ButtonEnglish":
            case "ButtonGerman":
                ToggleLanguages();
                break;
            case "ButtonSoundOn":
            case "ButtonSoundOff":
                ToggleSound();
                break;
            case "ButtonMusicOn":
            case "ButtonMusicOff":
                ToggleMusic();
                break;
            case "ButtonProto":
                sceneManager.SwitchToProtoMenu();
                break;
            case "ButtonUpgrade1":
                BuyUpgrade(1);
                break;
            case "ButtonUpgrade2":
                BuyUpgrade(2);
                break;
            case "ButtonBuyNow":
                // A ShopItem goes through BuyUpgrade and its confirm popup. A point package goes
                // straight to Shop.BuyItem, and on iPhone the loading label stays visible until
                // HideLoadingLabel is called.
                if(swipeContainer.ActiveElement.data is ShopItem){
                    ShopItem i = swipeContainer.ActiveElement.data as ShopItem;
                    BuyUpgrade(1);
                }else if(swipeContainer.ActiveElement.data is UpgradePackageData){
                    if(Application.platform == RuntimePlatform.IPhonePlayer){
                        loadingLabel.gameObject.SetActiveRecursively(true);
                    }
                    Shop.BuyItem(swipeContainer.ActiveElement.data as AShopItem);
                }
                break;
            case "Equip":
                // Sets the chosen style as the active skin for its body part; the refresh that
                // follows shows it as equipped.
                ShopItem item = swipeContainer.ActiveElement.data as ShopItem;
                DragonDefenderGameData.Instance.ActiveSkins[item.bodypart] = item.style;
                SetItemDescriptionArea(swipeContainer);
                break;
            case "ConfirmUnlock":
                
                // Slot locks cannot be bought, so confirming one only jumps to the first element.
                // Other locks cost neededUpgradePoints.
                if(selectedItem.UnlockText.Contains("<slots>")){
                    swipeContainer.ActiveElementIndex = 0;
                    SetItemDescriptionArea(swipeContainer);
                }else{
                    if(DragonDefenderGameData.Instance.UpgradePoints>=selectedItem.neededUpgradePoints){
                            DragonDefenderGameData.Instance.UpgradePoints-=selectedItem.neededUpgradePoints;
                            DragonDefenderGameData.Instance.UnlockUpgrade(selectedItem);
                        }else{
                            // When points are short, the no-money dialog is scheduled 0.1 s later
                            // instead of opening at once.
                            Invoke("ShowNoMoneyDialog",0.1f);
                        }
                }
                UpdateInfo();
                SetItemDescriptionArea(swipeContainer);
                break;
            case "ExecuteBuy":
                // Confirm action of the popup that BuyUpgrade opens after a successful
                // Shop.BuyItem.
                SoundManager.Instance.Play(itemPurchasedSound, 30);
                Shop.ExecuteBuy();
                UpdateInfo();
                SetItemDescriptionArea(swipeContainer);
                break;
        }
    }

    public override void ButtonPressed (string action){
        // The string overload handles only "BackButton", which quits the application.
        if(action == "BackButton"){
            Application.Quit();
        }
    }

    public void HideLoadingLabel(){
        loadingLabel.gameObject.SetActiveRecursively(false);
    }

    /// <summary>
    /// An x of 1 marks the item as an Upgrade and 2 as a Chance; any other value leaves the type as
    /// it was. This changes the ShopItem held by the carousel element itself.
    /// </summary>
    void BuyUpgrade(int x){
        Debug.Log("buy upgrade "+x);
        AShopItem item = swipeContainer.ActiveElement.data as AShopItem;
        ShopItem i = item as ShopItem;
        if(x==1){
            i.type = ItemUpgradeType.Upgrade;
        }else if (x==2){
            i.type = ItemUpgradeType.Chance;
        }
        // For anything but a skin, the purchase uses the current-level entry returned by
        // Shop.GetCurrentItem; a skin is bought as it is.
        if(i.shopItemType!=ShopItemType.Skin){
            i = Shop.GetCurrentItem(swipeContainer.ActiveElement.data as AShopItem) as ShopItem;
        }

        if(Shop.BuyItem(i)){
            //buy succeed
            string t = GameDictionary.GetText(DictKey.ShopPurchaseConfirmationText);
            // For an item costing 150, "<points>" becomes "150" and "<name>" becomes the item's
            // name.
            t = t.Replace("<name>", i.Name).Replace("<points>", i.costs.ToString());
            SetPopup(t,"ExecuteBuy","CancelBuy", DictKey.ButtonOk, DictKey.ButtonCancel,false);
        }else{
            ShowNoMoneyDialog();
        }
    }

    void ShowNoMoneyDialog(){
        string t = GameDictionary.GetText(DictKey.ShopPurchaseMissingCreditsText);
        // Confirm (buy points) leads to the in-app shop and cancel to the upgrades list, and the
        // free-points button is shown.
        SetPopup(t,"ButtonShop","ButtonUpgrades", DictKey.ButtonBuyPoints, DictKey.ButtonCancel,true);
    }

    /// <summary>
    /// A single popup is reused: each call overwrites both buttons' actions and label keys, so only
    /// the most recent caller's actions are live. ButtonFree is shown only when showFreeButton is
    /// true.
    /// </summary>
    void SetPopup(string labelText, string confirmAction, string cancelAction, DictKey confirmText, DictKey cancelText, bool showFreeButton){
        XMenuButton confirm = confirmPopup.transform.Find("ButtonConfirm").GetComponent<XMenuButton>();
        XMenuButton cancel = confirmPopup.transform.Find("ButtonCancel").GetComponent<XMenuButton>();
        confirm.action = confirmAction;
        cancel.action = cancelAction;
        confirm.DictKey = confirmText;
        cancel.DictKey = cancelText;
        confirmPopup.SetActiveRecursively(true);
        confirmPopup.transform.Find("Label").GetComponent<XMenuLabel>().Text = labelText;
        confirmPopup.transform.Find("ButtonFree").gameObject.SetActiveRecursively(showFreeButton);
    }

    public bool SetState(MenuStates newState) {
        // Refreshes the point balance for every state except Score.
        if(newState!=MenuStates.Score){
            if(tapjoy!=null){
                tapjoy.UpdateTapjoyPoints();
            }
        }
        UpdateInfo();
        // Shop and options panels are hidden before the new state turns its own panel on.
        shopMenu.SetActiveRecursively(false);
        optionsMenu.SetActiveRecursively(false);
        switch(newState){
            case MenuStates.Shop:
                InitSwipeContainer(shopItemType);
                swipeContainer.ActiveElementIndex = 1;
                transform.Find("AnimationHelper").gameObject.SetActiveRecursively(true);
                scoreScreen.SetActiveRecursively(false);
                swipeContainer.ActiveElementIndex = 0;
                // Only on entering Shop from another state does the carousel move to position 5
                // and the description refresh. ButtonShop and ButtonSkins refresh it themselves
                // after this call.
                if(newState != state){
                    swipeContainer.SetPosition(5);
                    if(swipeContainer.swipeElements.Count>0){
                        SetItemDescriptionArea(swipeContainer);
                    }
                }
                confirmPopup.SetActiveRecursively(false);
                loadingLabel.gameObject.SetActiveRecursively(false);
                break;
            case MenuStates.Options:
                optionsMenu.SetActiveRecursively(true);
                SetOptionMenuState();
                break;
            case MenuStates.Help:
                helpMenu.SetActiveRecursively(true);
                break;
            case MenuStates.Score:
                scoreScreen.SetActiveRecursively(true);
                break;
        }
        // The state is recorded after the switch, so the Shop case above still sees the previous
        // state. The method always returns true.
        state = newState;
        return true;
    }

    public bool SetState() {
        // Re-applies the current state, which for Shop rebuilds the carousel.
        return SetState(state);
    }

    /// <summary>
    /// Exactly one button of each sound and music pair is shown. Only the current language's button
    /// is visible, and the dashboard button appears only on Android.
    /// </summary>
    void SetOptionMenuState(){
        buttonSoundOn.SetActiveRecursively(SoundManager.Instance.IsSoundActive);
        buttonSoundOff.SetActiveRecursively(!SoundManager.Instance.IsSoundActive);
        
        buttonMusicOn.SetActiveRecursively(SoundManager.Instance.IsMusicActive);
        buttonMusicOff.SetActiveRecursively(!SoundManager.Instance.IsMusicActive);
        
        buttonEnglish.SetActiveRecursively(DragonDefenderGameData.Instance.Language==GameLanguages.ENGLISH);
        buttonGerman.SetActiveRecursively(DragonDefenderGameData.Instance.Language==GameLanguages.GERMAN);

        optionsMenu.transform.Find("ButtonOpenFeint").gameObject.SetActiveRecursively(Application.platform==RuntimePlatform.Android);
    }

    void ToggleSound(){
        DragonDefenderGameData.Instance.IsSoundActive = !DragonDefenderGameData.Instance.IsSoundActive;
        SetOptionMenuState();
        // The press itself played its click under the old setting, so the click is replayed only
        // when sound has just been turned on.
        if(DragonDefenderGameData.Instance.IsSoundActive){
            SoundManager.Instance.Play(clickSound, 30);
        }
    }

    void ToggleMusic(){
        DragonDefenderGameData.Instance.IsMusicActive = !DragonDefenderGameData.Instance.IsMusicActive;
        SetOptionMenuState();
    }

    void ToggleLanguages(){
        // Swaps between English and German only; any other language is left unchanged.
        switch(DragonDefenderGameData.Instance.Language){
            case GameLanguages.ENGLISH:
                DragonDefenderGameData.Instance.Language = GameLanguages.GERMAN;
                break;
            case GameLanguages.GERMAN:
                DragonDefenderGameData.Instance.Language = GameLanguages.ENGLISH;
                break;
        }
        SetOptionMenuState();
    }
}
