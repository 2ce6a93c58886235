/*
 * Drives a run. At start, and on each new floor, it builds the floor's sequence of rooms from
 * LevelData, then advances through them in response to room animation callbacks and the event
 * HUD's buttons. Shops, upgrades and fights hide the room view and come back through completion
 * callbacks or through FightWon and FightLost. currentFloor and currentRoomIndex are shared by
 * every handler and select the floor data and the current entry of levelRooms. Leaving the boss
 * room moves to the next floor, or to the victory screen after the last floor.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class RoomController : MonoBehaviour {
    public PlayerController playerController;
    public MainMenuMaster mainMenuMaster;
    public BlockMaster blockMaster;
    public BattleMaster battleMaster;
    public UpgradeMaster upgradeMaster;
    public ShopMaster shopMaster;
    public EventHud eventHud;
    public LevelData[] floorList;
    public RoomData[] levelRooms;
    private int currentFloor = 0;
    /// <summary>
    /// Stays at -1 until a run starts, then indexes the room in levelRooms that the player is in.
    /// </summary>
    private int currentRoomIndex = -1;
    /// <summary>
    /// Only valid while currentFloor is inside floorList, which NextFloor checks before generating
    /// again.
    /// </summary>
    private LevelData CurrentFloor { get { return floorList[currentFloor]; } }

    private void Awake() {
        // The random generator is seeded here, before any floor is generated.
        XorRandom.GenerateSeed();
        // Wires every menu, animation and button callback to this controller; the run advances
        // only through these events.
        mainMenuMaster.onGameStart += ClickStart;
        blockMaster.onRoomEntered += OnRoomEntered;
        blockMaster.onRoomLeft += OnRoomLeft;
        upgradeMaster.onUpgradeComplete += OnUpgradeComplete;
        shopMaster.onBuyComplete += OnBuyItem;
        shopMaster.onLeaveComplete += OnShopComplete;
        eventHud.onContinue += GoToNextRoom;
        eventHud.onOpen += OpenTreasure;
        eventHud.onFight += FightEnemy;
        playerController.onLevelUp += OnLevelup;
        mainMenuMaster.ShowMenu();
    }

    void ClickStart() {
        mainMenuMaster.HideMenu();
        // Initialize must run after the menu has set classData and before the floor is generated.
        // NextRoom then takes the room counter from 0 to 1 for the first room.
        playerController.Initialize();
        currentFloor = 0;
        currentRoomIndex = 0;
        GenerateFloor();
        playerController.NextRoom();
        blockMaster.Show();
        blockMaster.SetPlayerClass(playerController.classData);
        blockMaster.EnterRoomAnimation(levelRooms[currentRoomIndex]);
        battleMaster.SetPlayerClass(playerController.classData);
    }

    public void NextFloor() {
        currentFloor++;
        // Past the last floor, the run ends in victory instead of generating another floor.
        if(currentFloor >= floorList.Length) {
            mainMenuMaster.ShowVictory();
            blockMaster.Hide();
            return;
        }
        playerController.NextFloor();
        GenerateFloor();
        currentRoomIndex = 0;
        blockMaster.EnterRoomAnimation(levelRooms[currentRoomIndex]);
    }

    private void GenerateFloor() {
        // create list
        List<RoomData.RoomType> roomTypes = new List<RoomData.RoomType>(CurrentFloor.rooms);
        // Works on a copy of the floor's room pool, so the asset's array keeps its order. Only the
        // first extraRoomCount entries of the shuffled copy are used, so some pool entries can be
        // left out.
        roomTypes.Shuffle();
        // place rooms
        levelRooms = new RoomData[CurrentFloor.extraRoomCount + 2];
        levelRooms[0] = CreateRoom(CurrentFloor.startRoom);
        for(int i = 0; i < CurrentFloor.extraRoomCount; ++i) {
            levelRooms[1 + i] = CreateRoom(roomTypes[i]);
        }
        levelRooms[CurrentFloor.extraRoomCount + 1] = CreateRoom(RoomData.RoomType.BOSS);
    }

    RoomData CreateRoom(RoomData.RoomType type) {
        RoomData newRoom = new RoomData();
        newRoom.roomType = type;
        switch(type) {
            case RoomData.RoomType.FIGHT:
                // Fight rooms get a random enemy from the floor, treasure rooms a money roll, and
                // boss rooms the floor's boss; other types carry only their type.
                newRoom.enemy = CurrentFloor.enemies[XorRandom.GetInt(0, CurrentFloor.enemies.Length)];
                break;
            case RoomData.RoomType.TREASURE:
                // The roll is counted in tens, so a moneyX10 of (5, 10) yields a multiple of 10
                // such as 70.
                newRoom.money = XorRandom.GetInt(CurrentFloor.moneyX10.x, CurrentFloor.moneyX10.y) * 10;
                break;
            case RoomData.RoomType.BOSS:
                newRoom.enemy = CurrentFloor.bossEnemy;
                break;
        }
        return newRoom;
    }

    private void OnRoomEntered() {
        // Only empty rooms act on entry, healing one heart; every other room waits for a button
        // press.
        eventHud.ShowEvent(levelRooms[currentRoomIndex].roomType);
        switch(levelRooms[currentRoomIndex].roomType) {
            case RoomData.RoomType.EMPTY:
                playerController.Heal(1);
                break;
        }
    }

    private void OnRoomLeft() {
        // Because the boss is always the last room, moving to the next floor here keeps
        // currentRoomIndex inside levelRooms.
        if(levelRooms[currentRoomIndex].roomType == RoomData.RoomType.BOSS) {
            NextFloor();
            return;
        }
        playerController.NextRoom();
        currentRoomIndex++;
        blockMaster.EnterRoomAnimation(levelRooms[currentRoomIndex]);
    }

    private void GoToNextRoom() {
        eventHud.Hide();
        blockMaster.LeaveRoomAnimation();
    }

    private void OpenTreasure() {
        if(levelRooms[currentRoomIndex].roomType == RoomData.RoomType.TREASURE) {
            // Draws the chest amount when the chest is opened, in tens from the floor's range, and
            // GainMoney then applies the bonus percentage to it.
            int randomMoney = XorRandom.GetInt(CurrentFloor.moneyX10.x, CurrentFloor.moneyX10.y) * 10;
            playerController.GainMoney(randomMoney);
            blockMaster.PickupTreasure();
            eventHud.ShowTreasureOpenEvent(randomMoney);
        } else if(levelRooms[currentRoomIndex].roomType == RoomData.RoomType.UPGRADE) {
            // The upgrade and shop screens take over while the room view is hidden, and return
            // through OnUpgradeComplete or OnShopComplete.
            upgradeMaster.ShowSelection(CurrentFloor);
            blockMaster.Hide();
        } else if(levelRooms[currentRoomIndex].roomType == RoomData.RoomType.SHOP) {
            shopMaster.ShowSelection(CurrentFloor);
            blockMaster.Hide();
        } else {
            Debug.LogError("Unhandled room type: " + levelRooms[currentRoomIndex].roomType);
        }
    }

    private void OnBuyItem() {

    }

    private void OnUpgradeComplete() {
        // Refreshes the deck display from the player's deck before bringing the room view back
        // with its finished message.
        playerController.deckHud.SetCards(playerController.deck);
        blockMaster.PickupTreasure();
        blockMaster.Show();
        eventHud.ShowUpgradeFinishedEvent();
    }

    private void OnShopComplete() {
        blockMaster.PickupTreasure();
        blockMaster.Show();
        eventHud.ShowShopFinishedEvent();
    }

    private void OnLevelup(int level) {
        // Shows the level-up prompt over whatever event panel is open.
        eventHud.ShowLevelUp();
    }

    void FightEnemy() {
        // The room view is hidden for the battle; FightWon and FightLost bring it back or end the
        // run afterward.
        blockMaster.Hide();
        battleMaster.StartBattle(levelRooms[currentRoomIndex].enemy);
    }

    public void FightWon() {
        blockMaster.DefeatEnemy();
        // A defeated boss shows the floor-cleared message, and leaving that room makes OnRoomLeft
        // move on to the next floor.
        if(levelRooms[currentRoomIndex].roomType == RoomData.RoomType.BOSS) {
            eventHud.ShowBossDefeated();
        } else {
            eventHud.ShowNoEvent();
        }
        blockMaster.Show();
    }

    public void FightLost() {
        // Ends the run on the game-over screen, which reads the player's final state.
        mainMenuMaster.ShowGameOver();
        blockMaster.GameOver();
        blockMaster.Hide();
    }
}
