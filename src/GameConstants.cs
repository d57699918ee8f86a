/*
 * Declares the game's shared enumerations plus IShot, an interface for anything that carries an
 * Element. Apart from ScoringSound, no member has an explicit value, so each enum's integers run
 * from zero in declaration order. As a result, default(T) and any unassigned field of these types
 * is the first member listed. Some enums reuse member names from other enums at different
 * positions, so values must be converted by name, not by integer cast.
 */
using System;
using UnityEngine;

public enum AnimationType
{
	HeadClosed,
	HeadOpen,
	Torso,
	Dead
}

public enum AttackType
{
	Air,
	Ground
}

public enum BabySize
{
	Small,
	Medium,
	Big
}

public enum BabySkin
{
	Dragon,
	Bunny,
	Pig,
	Sheep
}

public enum BodyType
{
	Face,
	Torso
}

public enum BossAtlasType
{
	Egg,
	Head,
	Torso
}

public enum ChallengeType
{
	KillDragonsNumColorTime,
	KillMotherTime,
	RecoilShots,
	ReachCombo,
	KillMotherParts,
	HitEggsColor,
	HitEggsNum,
	ClearDragons
}

public enum DictKey
{
	/// <summary>
	/// None is zero, so an unset DictKey field or default(DictKey) reads as None rather than a real
	/// text key.
	/// </summary>
	None,
	ShopPurchaseConfirmationText,
	LabelReachedLevel,
	ShopPurchaseMissingCreditsText,
	ButtonBuyNow,
	TabItems,
	TabUpgrades,
	TabShop,
	LabelGameOver,
	LikeUs,
	RateUs,
	PopUpButtonYes,
	PopUpButtonNo,
	ButtonOk,
	ButtonCancel,
	PopUpBuyUpgrade,
	PopUpBuyUpgradeImpossible,
	ButtonBuyPoints,
	ButtonGetFreePoints,
	ButtonUnlock,
	PopUpPointsBought,
	FacebookText,
	PopUpFacebookPosted,
	PopUpBackToMainMenu,
	Tutorial,
	TutorialSheep,
	TutorialMulti,
	TutorialChallenge,
	MaxLevel,
	HoldComboChallenge,
	HoldComboCompleted,
	RecoilShotsChallenge,
	KillMotherTimeChallenge,
	HitEggsNumChallenge,
	KillDragonsNumColorTimeChallenge,
	ReachComboChallenge,
	KillMotherPartsChallenge,
	HitEggsColorChallenge,
	ClearDragonsChallenge,
	RecoilShotsCompleted,
	KillMotherTimeCompleted,
	HitEggsNumCompleted,
	KillDragonsNumColorTimeCompleted,
	ReachComboCompleted,
	KillMotherPartsCompleted,
	HitEggsColorCompleted,
	ClearDragonsCompleted,
	ElementFire,
	ElementIce,
	ElementMagic,
	ChallengeComplete,
	Equipped,
	Equip,
	Buy,
	OfferwallDescription
}

/// <summary>
/// Standard is listed last, so default(Element) and an unassigned Element field give Fire (0),
/// while Standard is 3.
/// </summary>
public enum Element
{
	Fire,
	Ice,
	Magic,
	Standard
}

public enum EnemyType
{
	Light,
	Medium,
	Heavy,
	Ground
}

public enum GameDataFormat
{
	XML,
	Binary
}

public enum GameLanguages
{
	ENGLISH,
	GERMAN
}

public enum GuardPhase
{
	Attack,
	Standard,
	Block,
	Idle
}

public enum GuardType
{
	Viking,
	Easter,
	Trooper,
	Elk,
	Girl,
	Pig,
	Sheep,
	Dragon,
	Magic
}

public enum GuardUvType
{
	Char,
	Hammer,
	Helmet,
	Bolt,
	ShieldNormal,
	ShieldBig,
	ShieldLarge,
	ShieldHuge,
	Gull,
	Gull2,
	Gull3,
	Baby
}

public enum HeadState
{
	Shocked,
	Open,
	Closed
}

/// <summary>
/// Implementers expose a read-write Element, letting other code read or change a shot's element
/// without knowing its concrete type.
/// </summary>
public interface IShot
{
	Element Element
	{
		get;set;
	}
}

/// <summary>
/// None is the last member (8), so default(ItemType) is MultiBonus (0), not None; a "no item" value
/// has to be assigned explicitly.
/// </summary>
public enum ItemType
{
	MultiBonus,
	ClearScreen,
	Invincible,
	LaserShot,
	MilfHunter,
	MotherReset,
	SlowMotion,
	MotherDrop,
	None
}

public enum ItemUpgradeType
{
	Chance,
	Upgrade,
	Skin 
}

public enum MenuAssetName
{
	ExitOn,
	ExitOff,
	SoundOn,
	SoundOff,
	HelpOn,
	HelpOff,
	MusicOn,
	MusicOff,
	Options,
	RateGame,
	Facebook,
	ItemChance,
	ItemSlots,
	MoreSheepsSlots,
	FasterMulti,
	MorePoints,
	MoreBalls,
	BiggerShield,
	MotherDrop,
	QuickShot,
	SlowMotion,
	LaserShot,
	MilfHunter,
	Invincible,
	MultiBonus,
	MotherReset,
	ClearScreen,
	RoterBalken,
	ExperienceBar,
	Pause,
	Play,
	Restart,
	ItemslotRund,
	Check,
	OnOffCheckbox,
	ItemslotEckig,
	Feuerbutton,
	Fingerbalken,
	DrachenschildLang,
	SchildGross,
	DrachenschildKurz,
	FlaggeGerman,
	FlaggeEnglish,
	Schildklein,
	MultiBar,
	Rope,
	BuyButton,
	Eradicator,
	Bosshunter,
	Multikill,
	Collector,
	ShopTab,
	small_in_app,
	med_in_app,
	bigger_in_app,
	awesome_in_app,
	extreme_in_app,
	Sharpshooter,
	MoreGames,
	BuyableBabies,
	BuyableHammers,
	BuyableHeads,
	TutorialArrow,
	ItemStacks,
	Lock1,
	Lock2,
	Cancel,
	Confirm,
	Free,
	Level,
	Levelup,
	Highscore,
	GameCenter,
	OpenFeint,
	UpgradeOn,
	UpgradeOff,
	ControlsLeft,
	ControlsRight,
	SkinHelmetViking,
	SkinHelmetElk,
	SkinHelmetTrooper,
	SkinHelmetEaster,
	SkinHammerViking,
	SkinHammerPig,
	SkinHammerDragon,
	SkinHammerMagic,
	SkinBabySheep,
	SkinBabyPig,
	SkinBabyDragon,
	SkinBabyEaster,
	Offerwall
}

public enum MusicID
{
	Invincible,
	SlowMotion,
	Shop,
	Ingame
}

public enum PivotPosition
{
	Center,
	Bottom,
	BottomLeft,
	BottomCenter,
	CenterLeft,
	CenterRight
}

public enum QuestType
{
	ComboLevel,
	KillDragonsNum,
	MotherLevel
}

public enum ScoringSound
{
	ComboUp,
	ComboDown,
	Multikill,
	/// <summary>
	/// The explicit 5 makes NewChallenge 6 and ClearScreen 7, while ComboUp, ComboDown and
	/// Multikill stay 0, 1 and 2; no member has 3 or 4, so casting those integers gives an unnamed
	/// value.
	/// </summary>
	ChallengeCompleted=5,
	NewChallenge,
	ClearScreen
}

public enum ShopItemType
{
	InApp,
	Upgrade,
	Item,
	Skin
}

public enum SkinnablePart
{
	Hammer,
	Helmet,
	Baby
}

public enum SpecialKill
{
	MultiKill,
	Collector,
	Eradicator,
	SharpShooter,
	BossHunter
}

public enum UpdateVersion
{
	Standard,
	Easter
}

/// <summary>
/// These names match the in-app entries of MenuAssetName, but small_in_app is 0 here and not 0
/// there, so map between the two with Enum.Parse or ToString, not a cast.
/// </summary>
public enum UpgradePackage
{
	small_in_app,
	med_in_app,
	bigger_in_app,
	awesome_in_app,
	extreme_in_app
}

/// <summary>
/// The item names repeat ItemType's at other positions: MultiBonus is 12 here but 0 in ItemType, so
/// a cast between the two picks the wrong member.
/// </summary>
public enum UpgradeType
{
	MoreBalls,
	FasterMulti,
	MorePoints,
	MoreSheepsSlots,
	QuickShot,
	BiggerShield,
	ItemSlots,
	ItemStacks,
	MotherDrop,
	SlowMotion,
	LaserShot,
	Invincible,
	MultiBonus,
	MilfHunter,
	MotherReset,
	ClearScreen,
	Skin
}
