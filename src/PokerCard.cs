/*
 * A selectable card button. A click toggles selection by tweening the card up or down a fixed
 * height with DOTween, then passes its uid to the choose or unchoose callback; on platforms other
 * than the Windows editor, a pointer entering the card does the same. isOperation blocks new
 * clicks while a tween runs and is set back when the tween completes. Init must run first to store
 * the uid and callbacks. Cards sort by the first value of the dictionary held as their uid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PokerCard : Button, IComparable
{
    [HideInInspector]
    public object CardUid { get; set; }

    /// <summary>
    /// 牌是否已被选中
    /// </summary>
    public bool isChoose { get; set; }
    /// <summary>
    /// 牌是否可用选择
    /// </summary>
    [HideInInspector]
    public bool isOperation;

    private Action<object> action_CH;
    private Action<object> action_UN;

    /// <summary>
    /// Rise in local units for a chosen card, used for both raising and lowering.
    /// </summary>
    private float high = 20;
    public void Init(object cardUid, Action<object> action_choose, Action<object> action_qxChoose)
    {
        CardUid = cardUid;
        action_CH = action_choose;
        action_UN = action_qxChoose;

        isChoose = false;
        isOperation = true;
    }

    public void ChooseCard()
    {
        lock ("pai")
        {
            if (isChoose)
                return;

            // isChoose flips only when the tween completes; meanwhile the isOperation flag cleared
            // in ClickCard stops another click from starting a second tween.
            transform.DOLocalMoveY(transform.localPosition.y + high, 0.15f).OnComplete(() =>
            {
                isOperation = true;
                isChoose = true;
                if (action_CH != null)
                    action_CH(CardUid);
            });
        }
    }
    public void UnChooseCard()
    {
        lock ("pai")
        {
            if (!isChoose)
                return;

            transform.DOLocalMoveY(transform.localPosition.y - high, 0.15f).OnComplete(() =>
            {
                isOperation = true;
                isChoose = false;
                if (action_UN != null)
                    action_UN(CardUid);
            });
        }
    }

    /// <summary>
    /// Snaps y to the given base first, so lowering starts from a known height; an unchosen card is
    /// only snapped.
    /// </summary>
    public void UnChooseCard(float Y)
    {
        transform.localPosition = new Vector3(transform.localPosition.x, Y);

        if (!isChoose)
            return;

        transform.DOLocalMoveY(transform.localPosition.y - high, 0.15f).OnComplete(() =>
        {
            isOperation = true;
            isChoose = false;
            if (action_UN != null)
                action_UN(CardUid);
        });
    }

    public override void OnPointerEnter(PointerEventData eventData)
    {
        // Pointer enter is ignored in the Windows editor, so there only clicks select.
        if (Application.platform == RuntimePlatform.WindowsEditor)
        {
            return;
        }

        ClickCard();
    }

    public override void OnPointerClick(PointerEventData eventData)
    {
        ClickCard();
    }

    private void ClickCard()
    {
        if (!isOperation)
            return;

        isOperation = false;
        if (isChoose)
        {
            UnChooseCard();
        }
        else
        {
            ChooseCard();
        }
    }

    public int CompareTo(object obj)
    {
        PokerCard card = (PokerCard)obj;

        // The uid must be a Dictionary<string,int>, and its first entry's value is the sort key.
        int value = ((Dictionary<string, int>)card.CardUid).First().Value;

        // Compares the other card's key with this one's, giving descending order: this 3 against
        // other 5 returns 1, so the higher card comes first.
        return value.CompareTo(((Dictionary<string, int>)CardUid).First().Value);
    }
}
