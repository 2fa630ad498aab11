/*
 * A singleton that pools chip objects and runs the pot in the middle of the table. Chips thrown by
 * seats are recorded per seat index. ThrowChipToDealer then sweeps them round by round into a grid
 * of 9 rows by 3 columns and updates the pot label. MoveToWiner later waits totalWaitTime, which
 * ThrowChipToDealer sets, sends the grid's chips to the winners' transforms and clears the grid.
 * Chips leaving play are deactivated and moved from listChipActive to listChipInActive so that
 * InstatieChip can reuse them.
 */
using System.Collections.Generic;
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Us.Mobile.Utilites;

public class BetChipInTable : MonoBehaviour
{
    public static BetChipInTable instance;

    [SerializeField]
    private Image img;
    [SerializeField]
    private Text chipTxt;

    private int muccuochientai;
    /// <summary>
    /// The amount last shown on the pot label; DisplayMoneySmooth counts from it toward the new
    /// amount.
    /// </summary>
    private int currChip;

    /// <summary>
    /// The next grid cell to fill. ThrowChipToDealer advances it and MoveToWiner resets it to zero.
    /// </summary>
    private int currRow;
    private int currCol;

    /// <summary>
    /// Set by ThrowChipToDealer to 1 s plus 0.05 s per sweep round. MoveToWinerDisplay waits this
    /// long before it moves any chip.
    /// </summary>
    public float totalWaitTime;

    /// <summary>
    /// Pot chips indexed [row, column]. ThrowChipToDealer fills it and MoveToWinerDisplay empties
    /// it.
    /// </summary>
    private ChipPoker[,] arrChip;
    /// <summary>
    /// Chips thrown this round, keyed by seat index and in throw order.
    /// </summary>
    private Dictionary<int, List<ChipPoker>> listChipInTable = new Dictionary<int, List<ChipPoker>>();
    public List<ChipPoker> listChipActive = new List<ChipPoker>();
    public List<ChipPoker> listChipInActive = new List<ChipPoker>();

    /// <summary>
    /// Grid spacing: columns sit 40 units apart and rows stack 4 units apart.
    /// </summary>
    private float paddingX = 40f;
    private float paddingY = 4f;

    private int maxRow = 9;
    private int maxCol = 3;
    void Awake()
    {
        arrChip = new ChipPoker[maxRow, maxCol];
        // The singleton is assigned in Awake, so ChipPoker.Start and ArrayChip can reach it from
        // their own Start or later calls.
        instance = this;
        System.Array.Clear(arrChip, 0, arrChip.Length);
    }

    void Start()
    {
        // Chips announced through CREATE_CHIP join the active list.
        EventDispatcherExtendsion.registerListener(this, EventID.CREATE_CHIP, (sender, param) =>
        {
            OnCreateChip((ChipPoker)param);
        });
        img.enabled = false;
    }

    public void OnCreateChip(ChipPoker chip)
    {
        listChipActive.Add(chip);
    }

    public GameObject InstatieChip()
    {
        ChipPoker chip = null;
        // Takes the first pooled entry. A destroyed entry compares equal to null under Unity, so
        // it is dropped and the search recurses to the next one.
        if (listChipInActive.Count > 0)
        {
            chip = listChipInActive[0];
            if (chip == null)
            {
                listChipInActive.RemoveAt(0);
                return InstatieChip();
            }
            listChipActive.Add(listChipInActive[0]);
            listChipInActive.RemoveAt(0);
            chip.gameObject.SetActive(true);
            // inHand is set back to true so that the next ThrowChipToDealer sweeps this chip.
            chip.GetComponent<ChipPoker>().inHand = true;
        }
        return chip.gameObject;
    }

    public void AddChipToTable(int index, ChipPoker chip)
    {

        // A seat's list is created on its first chip.
        if (listChipInTable.ContainsKey(index))
        {
            listChipInTable[index].Add(chip);
        }
        else
        {
            List<ChipPoker> listChip = new List<ChipPoker>();
            listChip.Add(chip);
            listChipInTable.Add(index, listChip);
        }
    }

    public void RemoveChipToTable(int index, ChipPoker chip)
    {
        if (listChipInTable.ContainsKey(index) && listChipInTable[index].Contains(chip))
        {
            listChipInTable[index].Remove(chip);
        }
    }

    /// <summary>
    /// Chips are deactivated and pooled after the delay, never destroyed.
    /// </summary>
    public void DestroyChip(ChipPoker chip, float time = 0F)
    {
        StartCoroutine(DestroyChipThread(chip, time));
    }

    private IEnumerator DestroyChipThread(ChipPoker chip, float time)
    {
        yield return new WaitForSeconds(time);
        listChipInActive.Add(chip);
        listChipActive.Remove(chip);
        chip.gameObject.SetActive(false);
    }

    /// <summary>
    /// Called from ChipPoker.OnDestroy so that neither pool list keeps a destroyed chip.
    /// </summary>
    public void RemoveChipMissing(ChipPoker chip)
    {
        if (listChipActive.Contains(chip))
        {
            listChipActive.Remove(chip);
        }
        if (listChipInActive.Contains(chip))
        {
            listChipInActive.Remove(chip);
        }
    }

    /// <summary>
    /// ag is the amount the pot label counts up to once the sweep ends.
    /// </summary>
    public IEnumerator ThrowChipToDealer(int ag)
    {
        yield return new WaitForSeconds(0.5f);
        EventDispatcherExtendsion.postEvent(this, EventID.HIDE_BET_PANEL);
        // The longest seat list sets the number of sweep rounds.
        int maxCount = 0;
        foreach (var item in listChipInTable)
        {
            if (item.Value.Count > maxCount)
            {
                maxCount = item.Value.Count;
            }
        }
        // With 4 chips in the longest seat list this gives 1 + 4 × 0.05 = 1.2 s.
        totalWaitTime = 1F + maxCount * 0.05F;
        for (int i = 0; i < maxCount; i++)
        {

            List<int> buffer = new List<int>(listChipInTable.Keys);
            foreach (int item in buffer)
            {
                List<ChipPoker> li = listChipInTable[item];
                // Round i takes the i-th chip of every seat, so the seats feed the pot
                // alternately. Chips already swept have inHand false and are skipped.
                if (i < li.Count && li[i].inHand == true)
                {
                    li[i].transform.SetParent(this.transform);
                    bool check = true;
                    li[i].transform.DOLocalMove(new Vector2(currCol * paddingX, currRow * paddingY), 1f, false);
                    li[i].inHand = false;
                    // Rows fill up to 9 and then move on to the next column. Once the last column
                    // reaches the top, each further chip is released after its 1 s move instead of
                    // being stored in the grid.
                    currRow++;
                    if (currRow >= maxRow)
                    {
                        if (currCol < maxCol - 1)
                        {
                            currCol++;
                            currRow = 0;
                        }
                        else
                        {
                            currRow--;
                            li[i].DestroyAfter(1.1f);
                            check = false;

                        }
                    }
                    if (check == true)
                    {
                        try
                        {
                            if (currCol < maxCol)
                                arrChip[currRow, currCol] = li[i];
                        }
                        catch (System.IndexOutOfRangeException ex)
                        {
                            Debug.LogError("Out of range /n col:" + currCol + " row:" + currRow);
                        }
                    }

                }
            }
            yield return new WaitForSeconds(0.05F);

        }

        // The label is updated and the per-seat lists are cleared, and only then does the event
        // tell each ArrayChip to clear its own list.
        IncreaseChip(ag);
        listChipInTable.Clear();
        EventDispatcherExtendsion.postEvent(this, EventID.REMOVE_CHIP_FROM_HAND);



    }


    public void MoveToWiner(List<Transform> targets)
    {
        // The grid cursor is reset so that the next sweep starts at the first cell.
        currCol = 0;
        currRow = 0;
        StartCoroutine(MoveToWinerDisplay(targets));
    }

    private IEnumerator MoveToWinerDisplay(List<Transform> targets)
    {
        yield return new WaitForSeconds(totalWaitTime);
        int currTargetIndex = 0;
        // The grid is walked from the top row down, last column first, and chips are dealt to the
        // targets in turn with wraparound. With 2 targets, the winners receive alternate chips.
        for (int i = maxRow - 1; i > -1; i--)
        {
            for (int j = maxCol - 1; j > -1; j--)
            {
                if (arrChip[i, j] != null)
                {
                    arrChip[i, j].transform.SetParent(targets[currTargetIndex]);
                    arrChip[i, j].transform.DOLocalMove(new Vector2(0, 0), 1f, false);
                    arrChip[i, j].DestroyAfter(1.1f);

                    currTargetIndex++;
                    if (currTargetIndex > targets.Count - 1)
                    {
                        currTargetIndex = 0;
                    }
                }
            }
            yield return new WaitForSeconds(0.02f);
        }
        // Counts the pot label down to zero, which hides the image and blanks the text.
        IncreaseChip(0, false);
        // Waits out the moves and delayed releases before the grid is cleared.
        yield return new WaitForSeconds(1F + 0.02F * maxRow + 0.5f);
        System.Array.Clear(arrChip, 0, arrChip.Length);

    }


    /// <summary>
    /// bigger picks whether the label counts up or down toward betMoney.
    /// </summary>
    public void IncreaseChip(int betMoney, bool bigger = true)
    {
        muccuochientai = System.Convert.ToInt32(AppConfig.GameConfig.TableBet);
        StartCoroutine(DisplayMoneySmooth(betMoney, bigger));
    }


    private IEnumerator DisplayMoneySmooth(int money, bool bigger)
    {
        if (money == 0)
        {
            img.enabled = false;
        }
        else
        {
            img.enabled = true;
        }
        // số bước 10 
        float offSet = Mathf.Abs(currChip - money);
        float percent = offSet / 10F;
        int temp = currChip;

        if (bigger == true)
        {
            while (temp < money)
            {
                yield return new WaitForSeconds(0.05f);
                // The step is at least 1, so a difference under 5 still reaches the target.
                temp += Mathf.Max(1, Mathf.RoundToInt(percent));
                chipTxt.text = "$" + MoneyHelper.FormatMoneyNormal(temp);
            }
        }
        else
        {
            while (temp > money)
            {
                yield return new WaitForSeconds(0.05f);
                temp -= Mathf.Max(1, Mathf.RoundToInt(percent));
                chipTxt.text = "$" + MoneyHelper.FormatMoneyNormal(temp);
            }
        }

        // Steps can overshoot, so the exact amount is written after the loop. A zero amount blanks
        // the text instead.
        chipTxt.text = "$ " + MoneyHelper.FormatMoneyNormal(money);
        if (money == 0)
        {
            chipTxt.text = string.Empty;
        }
        currChip = money;

    }
}
