/*
 * Base for slot grids. It holds the spacing, padding and capacity settings and a template that
 * Start checks for an IcSlot component, logging an error if either is absent; subclasses build the
 * elements and get or replace the object at a slot index.
 */
using UnityEngine;

/// <summary>
/// 容器继承这个块，接口用来
/// 放置物品，替换物品，调整物品位置
/// </summary>
public abstract class IcSlotContainer : MonoBehaviour
{

  public int spacing = 64; // 格子的空隙
  public int padding = 2;  // 格子的边上留空间到背景的空隙

  // 容器上能放置物品的最大信息 
  public int maxRows;
  public int maxColumns;
  public int maxCount;

  //已存放物品数
  public int count;

  public GameObject template;  // 图片模板的资源
  public UIWidget background; // 存放容器背景

  private void Start()
  {
    if (template == null || template.GetComponent<IcSlot>() == null)
    {
      IcLog.LogError("must offer a template of IcSlot to build container.", null);
    }
  }
  public abstract void InitElements();
  public abstract IcSlotObject GetObject(int iSlot);

  public abstract IcSlotObject Replace(int slot, IcSlotObject item);

}
