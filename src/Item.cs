using UnityEngine;
using System;

/// <summary>
/// Shop item that can be placed into one of the pre-game slots stored in GamePlay.itemList.
/// </summary>
public class Item
{
    public int itemId;
    public string itemName;
    public string itemClass;
    public int itemAmount;
    /// <summary>
    /// Total gems reserved by items currently placed in slots; not yet charged to the player.
    /// </summary>
    private static int gemAmount;


    /// <summary>
    /// Lưu thông tin thuộc tính của item.
    /// Sau khi tạo mới Item hãy gọi phương thức checkAvailable để kiểm tra xem item có thể thêm được vào hay không.
    /// </summary>
    /// <param name="itemId">Id của item (tham chiếu ItemClass)</param>
    /// <param name="itemName">Tên của item (tham chiếu CommonConfig.ITEM_LIST)</param>
    /// <param name="itemClass">Loại của item (ItemClass.A, ItemClass.B, ItemClass.C)</param>
    /// <param name="itemAmount">Giá tiền của item</param>
    /// <returns>Trả về đối tượng của class Item</returns>
    public Item(int itemId, string itemName, string itemClass, int itemAmount)
    {
        this.itemId = itemId;
        this.itemName = itemName;
        this.itemClass = itemClass;
        this.itemAmount = itemAmount;
    }

    public static bool checkItemIsAlready(Item item)
    {
        int slotIndex = 0, slotMax = 0;
        // Only the slot range of the item's class is scanned.
        setSlotIndex(item, ref slotIndex, ref slotMax);
        for (int i = slotIndex; i <= slotMax; i++)
        {
            string itemNameLoaded = CommonConfig.ITEM_LIST[GamePlay.itemList[i]];
            if (item.itemName == itemNameLoaded)
            {
                return true;
            }
                
        }
        return false;
    }

    /// <summary>
    /// Gỡ item nếu đã được chọn, ngược lại thêm item vào slot trống nếu đủ gem
    /// </summary>
    /// <param name="item">Item hàng hóa.</param>
    /// <returns>Trả về false nếu item được thêm vào, null nếu không thêm được.</returns>
    public static bool? checkAvailable(Item item)
    {
        bool? result = true;
        int slotIndex = 0, slotMax = 0;
        setSlotIndex(item, ref slotIndex, ref slotMax);
        for (int i = slotIndex; i <= slotMax; i++)
        {
            string itemNameLoaded = CommonConfig.ITEM_LIST[GamePlay.itemList[i]];
            if (item.itemName == itemNameLoaded)
            {
                GamePlay.itemList[i] = 0;
                Item.GemsAmount = Item.GemsAmount - item.itemAmount;
                result = true;
                // Removing shifts later class A slots forward so empty slots stay at the end.
                swapItem(i);
                break;
            }
            else if (GamePlay.itemList[i] == 0 && Item.hasEnoughGem(item)) //nếu item chưa tồn tại
            {
                Item.GemsAmount = Item.GemsAmount + item.itemAmount;
                result = false;
                GamePlay.itemList[i] = item.itemId;
                break;
            }
            else
            {
                // Stays null only if no later slot matches or accepts the item.
                result = null;
            }
        }
        return result;
    }

    /// <summary>
    /// Kiểm tra xem item có còn slot trống hay không
    /// </summary>
    /// <param name="item">Kiểm tra theo loại của item (dựa vào itemClass)</param>
    /// <returns>False nếu còn ít nhất 1 slot trống. True nếu toàn bộ slot được sử dụng</returns>
    public static bool hasFullSlot(Item item)
    {
        int slotIndex = 0, slotMax = 0;
        setSlotIndex(item, ref slotIndex, ref slotMax);
        // Slots fill from the front, so the last slot of the range being used means the range is
        // full.
        return GamePlay.itemList[slotMax] != 0;
    }

    /// <summary>
    /// With the usual 5 slots, class A uses indexes 0 to 2, B index 3 and C index 4; an unknown
    /// class leaves both at 0.
    /// </summary>
    private static void setSlotIndex(Item item, ref int slotIndex, ref int slotMax)
    {
        if (item.itemClass == Item.ItemClass.A.ToString())
        {
            slotIndex = (int)Item.ItemClass.A - 1;
            slotMax = GamePlay.itemList.Length - 3;
        }
        else if (item.itemClass == Item.ItemClass.B.ToString())
        {
            slotIndex = 3;
            slotMax = GamePlay.itemList.Length - 2;
        }
        else if (item.itemClass == Item.ItemClass.C.ToString())
        {
            slotIndex = 4;
            slotMax = GamePlay.itemList.Length - 1;
        }
    }

    /// <summary>
    /// Kiểm tra xem item có đủ giá trị để thêm vào hay không.
    /// </summary>
    /// <param name="item">Item.</param>
    /// <returns>Trả về true nếu item có đủ giá trị để thêm vào</returns>
    public static bool hasEnoughGem(Item item)
    {
        float playerGem = Singleton<PlayerInfo>.instance.PlayerItem["gem"];
        // The player's gem balance minus gems already reserved must cover the item price.
        return playerGem - Item.GemsAmount >= item.itemAmount;
    }

    public static int GemsAmount
    {
        get
        {
            return gemAmount;
        }
        set
        {
            gemAmount = value;
        }
    }

    /// <summary>
    /// Khởi tạo hiển thị các item lên GUI
    /// </summary>
    public static void init()
    {
        Item.Destroy();
        foreach (GameObject slot in PopupItem.instance.Slot)
        {

            SlotNumber slotNumber = slot.GetComponent<SlotNumber>();
            // slotNumber is 1-based while itemList is 0-based.
            if (GamePlay.itemList[slotNumber.slotNumber - 1] != 0)//Chi khoi tao khi slot khac 0
            {
                GameObject item = UnityEngine.Object.Instantiate(Resources.Load("Prefabs/Item/item")) as GameObject;
                dfSlicedSprite itemSprite = item.GetComponent<dfSlicedSprite>();
                itemSprite.ZOrder = 1;

                ItemSlot itemSkillSlot = item.GetComponentInChildren<ItemSlot>();
                dfSlicedSprite spriteSlot = itemSkillSlot.GetComponent<dfSlicedSprite>();

                spriteSlot.SpriteName = "item-" + CommonConfig.ITEM_LIST[GamePlay.itemList[slotNumber.slotNumber - 1]];

                item.transform.parent = slot.transform;
                item.transform.localPosition = Vector3.zero;
                // Slots 4 and 5 hold the B and C items and use a different frame.
                if (slotNumber.slotNumber == 4 || slotNumber.slotNumber == 5)
                {
                    itemSprite.SpriteName = "item-select2";
                }
            }
        }
    }

    /// <summary>
    /// Hủy toàn bộ item hiển thị
    /// </summary>
    private static void Destroy()
    {
        foreach (GameObject slot in PopupItem.instance.Slot)
        {

            foreach (ItemSlot itemSkillSlot in slot.GetComponentsInChildren<ItemSlot>())
            {
                // The ItemSlot sits in a child of the spawned item, so its parent is the object to
                // destroy.
                UnityEngine.Object.Destroy(itemSkillSlot.transform.parent.gameObject);
            }
        }
    }

    /// <summary>
    /// Dồn slot lại phía sau.
    /// </summary>
    /// <param name="slotNumber">Xóa item tại vị trí slotNumber.</param>
    private static void swapItem(int slotNumber)
    {
        // Only the class A range is compacted; removing a B or C item leaves its single slot
        // empty.
        int slotIndex = GamePlay.itemList.Length - 3;
        for (int i = slotNumber; i <= slotIndex; i++)
        {
            if (i >= slotNumber && i < slotIndex)
            {
                GamePlay.itemList[i] = GamePlay.itemList[i + 1];
            }
			else if (i == slotIndex)
            {
                GamePlay.itemList[i] = 0;
            }
        }
    }

    public enum ItemClass { A = 1, B = 2, C = 3, Special = 4 };
}
