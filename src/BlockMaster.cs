/*
 * Builds and animates the room map: fourteen floor tiles in a diamond on an isometric grid, plus
 * treasure, enemy and stairs blocks placed over fixed tiles. EnterRoomAnimation starts the tiles
 * one after another, one delay step apart, and then the block that fits the room type. It waits
 * for them and then for the character's entry before raising onRoomEntered. LeaveRoomAnimation
 * waits for the character to leave, runs the tiles off in the same order and raises onRoomLeft.
 * currentRoom, stored on entry, tells the leave animation whether the boss tiles were raised.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class BlockMaster : MonoBehaviour
{
    /// <summary>
    /// Grid half-steps used by CoordinatesToPosition.
    /// </summary>
    private const float X_OFFSET = 0.57f;
    private const float Y_OFFSET = 0.33f;

    public Action onRoomEntered;
    public Action onRoomLeft;

    public Transform roomScene;
    public Canvas menuCanvas;
    public PlayerCharacter playerCharacter;
    public FallingBlock blockPrefab;
    public FallingBlock treasureBlock;
    public FallingBlock enemyBlock;
    public FallingBlock stairsBlock;
    public float blockDistance = 0.5f;
    public float blockDuration = 0.4f;
    public float blockDelay = 0.1f;
    public float leaveDelay = 0.2f;
    /// <summary>
    /// Flips the fall direction of the floor tiles in CreateBlock and the start order in both
    /// animations; the three prop blocks always use -blockDistance.
    /// </summary>
    public bool reverse;

    public Sprite treasureSprite;
    public Sprite upgradeSprite;
    public Sprite shopSprite;

    private List<FallingBlock> blocks = new List<FallingBlock>();
    private RoomData currentRoom;

    void Awake()
    {
        Hide();
        CreateMap();
        // The character's four stops are tiles (1,-1), (1,1), (1,3) and (1,5); the first lies
        // below the diamond, where no block exists.
        playerCharacter.SetupPositions(
            CoordinatesToPosition(1, -1),
            CoordinatesToPosition(1, 1),
            CoordinatesToPosition(1, 3),
            CoordinatesToPosition(1, 5));
        playerCharacter.Initialize();
    }

    public void SetPlayerClass(PlayerClassData classData)
    {
        playerCharacter.SetPlayerClass(classData);
    }

    public void Show()
    {
        roomScene.gameObject.SetActive(true);
        menuCanvas.enabled = true;
    }

    public void Hide()
    {
        roomScene.gameObject.SetActive(false);
        menuCanvas.enabled = false;
    }

    /// <summary>
    /// List order is animation order, and the last three entries, (0,4), (2,4) and (1,5), are shown
    /// only in boss rooms; that is why (1,4) is created before its column neighbours.
    /// </summary>
    private void CreateMap()
    {
        // Column One
        CreateBlock(1, 0);

        // Column Two
        CreateBlock(0, 1);
        CreateBlock(1, 1);
        CreateBlock(2, 1);

        // Column Three
        CreateBlock(0, 2);
        CreateBlock(1, 2);
        CreateBlock(2, 2);

        // Column Four
        CreateBlock(0, 3);
        CreateBlock(1, 3);
        CreateBlock(2, 3);

        // Column Five
        CreateBlock(1, 4);
        CreateBlock(0, 4);
        CreateBlock(2, 4);

        // Column Six
        CreateBlock(1, 5);

        // Treasure
        treasureBlock.transform.position = CoordinatesToPosition(1, 3) + new Vector3(0f, 0.66f, -3f);
        treasureBlock.duration = blockDuration;
        treasureBlock.distance = -blockDistance;
        treasureBlock.Initialize();

        // Enemy
        enemyBlock.transform.position = CoordinatesToPosition(1, 3) + new Vector3(0f, 0.22f, -3f);
        enemyBlock.duration = blockDuration;
        enemyBlock.distance = -blockDistance;
        enemyBlock.Initialize();

        // Stairs
        stairsBlock.transform.position = CoordinatesToPosition(1, 5) + new Vector3(0f, 1.32f, -3f);
        stairsBlock.duration = blockDuration;
        stairsBlock.distance = -blockDistance;
        stairsBlock.Initialize();
    }

    private void CreateBlock(int x, int y)
    {
        var block = Instantiate(blockPrefab,
           CoordinatesToPosition(x, y),
           Quaternion.identity, roomScene);
        block.duration = blockDuration;
        block.distance = (reverse) ? blockDistance : -blockDistance;
        block.Initialize();

        blocks.Add(block);
    }

    /// <summary>
    /// Example: (1,3) gives x = 4 × 0.57 = 2.28, y = 2 × 0.33 = 0.66 and z = 2; z equals y - x, so
    /// tiles higher up the diamond get a larger depth value.
    /// </summary>
    private Vector3 CoordinatesToPosition(int x, int y)
    {
        float pos_x = (x + y) * X_OFFSET;
        float pos_y = (y - x) * Y_OFFSET;
        return new Vector3(pos_x, pos_y, (y - x));
    }

    public void EnterRoomAnimation(RoomData data)
    {
        currentRoom = data;

        // The wait covers the full list even when only eleven tiles animate: with the defaults it
        // is 0.4 + 14 × 0.1 = 1.8 s, and one blockDelay is added for each prop started.
        float waitTime = (blockDuration) + blocks.Count * blockDelay;

        // Non-boss rooms leave out the last three tiles, so 11 of the 14 animate.
        int spaceCount = (data.roomType == RoomData.RoomType.BOSS) ?
            blocks.Count : blocks.Count - 3;

        if (reverse)
        {
            // In reverse, tile spaceCount-1 starts first, after one delay step, and tile 0 starts
            // last, after spaceCount steps. The prop follows one step later, and boss stairs start
            // together with the enemy.
            int startId = spaceCount;
            for (int i = spaceCount - 1; i >= 0; i--)
            {
                blocks[i].StartBlock((startId - i) * blockDelay);
            }

            if (data.roomType == RoomData.RoomType.FIGHT ||
                data.roomType == RoomData.RoomType.BOSS)
            {
                waitTime += blockDelay;
                // The sprite and scale come from the room's EnemyData, so FIGHT and BOSS rooms
                // need data.enemy set.
                enemyBlock.sprite.sprite = data.enemy.enemySprite;
                enemyBlock.transform.localScale = Vector3.one * data.enemy.spriteScale;
                enemyBlock.StartBlock((startId + 1) * blockDelay);


                if (data.roomType == RoomData.RoomType.BOSS)
                {
                    waitTime += blockDelay;
                    stairsBlock.StartBlock((startId + 1) * blockDelay);
                }
            }
            else if (data.roomType == RoomData.RoomType.TREASURE ||
                data.roomType == RoomData.RoomType.UPGRADE ||
                data.roomType == RoomData.RoomType.SHOP)
            {
                waitTime += blockDelay;
                treasureBlock.sprite.sprite =
                    (data.roomType == RoomData.RoomType.TREASURE) ? treasureSprite :
                    (data.roomType == RoomData.RoomType.UPGRADE) ? upgradeSprite :
                    shopSprite;
                treasureBlock.StartBlock((startId + 1) * blockDelay);
            }
        }
        else
        {
            // Going forward, tile i starts after i steps; the prop starts at step spaceCount,
            // right after the last tile, and boss stairs start one step later.
            for (int i = 0; i < spaceCount; i++)
            {
                blocks[i].StartBlock(i * blockDelay);
            }

            if (data.roomType == RoomData.RoomType.FIGHT ||
                data.roomType == RoomData.RoomType.BOSS)
            {
                waitTime += blockDelay;
                enemyBlock.sprite.sprite = data.enemy.enemySprite;
                enemyBlock.transform.localScale = Vector3.one * data.enemy.spriteScale;
                enemyBlock.StartBlock(spaceCount * blockDelay);


                if (data.roomType == RoomData.RoomType.BOSS)
                {
                    waitTime += blockDelay;
                    stairsBlock.StartBlock((spaceCount + 1) * blockDelay);
                }
            }
            else if (data.roomType == RoomData.RoomType.TREASURE ||
                data.roomType == RoomData.RoomType.UPGRADE ||
                data.roomType == RoomData.RoomType.SHOP)
            {
                waitTime += blockDelay;
                treasureBlock.sprite.sprite =
                    (data.roomType == RoomData.RoomType.TREASURE) ? treasureSprite :
                    (data.roomType == RoomData.RoomType.UPGRADE) ? upgradeSprite :
                    shopSprite;
                treasureBlock.StartBlock(spaceCount * blockDelay);
            }
        }

        StartCoroutine(Co_EnterRoomAnimation(waitTime));
    }

    private IEnumerator Co_EnterRoomAnimation(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);

        // EnterRoom's return value becomes the next wait, so onRoomEntered fires only once the
        // character has finished.
        waitTime = playerCharacter.EnterRoom();
        yield return new WaitForSeconds(waitTime);

        onRoomEntered?.Invoke();
    }



    public void LeaveRoomAnimation()
    {
        float waitTime = playerCharacter.LeaveRoom();
        StartCoroutine(Co_LeaveRoomAnimation(waitTime));
    }

    private IEnumerator Co_LeaveRoomAnimation(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);

        // Reads currentRoom from the last EnterRoomAnimation, so a room must be entered before it
        // is left.
        int spaceCount = (currentRoom.roomType == RoomData.RoomType.BOSS) ?
            blocks.Count : blocks.Count - 3;

        waitTime = (blockDuration) + blocks.Count * blockDelay + leaveDelay;

        if (reverse)
        {
            int startId = spaceCount;
            // In a boss room the stairs leave first, at delay 0, and every tile leaves one step
            // later than it otherwise would.
            if (currentRoom.roomType == RoomData.RoomType.BOSS)
            {
                startId++;
                stairsBlock.LeaveBlock(0);
            }

            for (int i = spaceCount - 1; i >= 0; i--)
            {
                blocks[i].LeaveBlock((startId - i) * blockDelay);
            }
        }
        else
        {
            for (int i = 0; i < spaceCount; i++)
            {
                blocks[i].LeaveBlock(i * blockDelay);
            }

            if (currentRoom.roomType == RoomData.RoomType.BOSS)
            {
                // Going forward, the stairs leave after blocks.Count steps, one step after the
                // last of the 14 tiles in a boss room.
                stairsBlock.LeaveBlock(blockDelay * blocks.Count);
            }
        }

        yield return new WaitForSeconds(waitTime);

        onRoomLeft?.Invoke();
    }

    /// <summary>
    /// This and the two defeat methods only hide sprites; the blocks themselves stay where they
    /// are.
    /// </summary>
    public void PickupTreasure()
    {
        treasureBlock.sprite.enabled = false;
    }

    public void DefeatEnemy()
    {
        enemyBlock.sprite.enabled = false;
    }

    public void DefeatBoss()
    {
        enemyBlock.sprite.enabled = false;
        stairsBlock.sprite.enabled = false;
    }

    public void GameOver()
    {
        // Resets the character and every floor tile, and hides the enemy and stairs sprites.
        playerCharacter.Initialize();
        for (int i = 0; i < blocks.Count; i++)
        {
            blocks[i].ResetBlock();
        }

        enemyBlock.sprite.enabled = false;
        stairsBlock.sprite.enabled = false;
    }
}
