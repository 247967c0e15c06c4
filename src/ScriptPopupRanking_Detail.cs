/*
 * Shows the reward rules as table rows, parsing the same raw text the ranking popup received. Init
 * sets the title and calls Parsing_Info at once, building one row per rule from a cloned row
 * template. Update then repositions the table once and unlocks touch when the shadow fade ends.
 * Close plays the close tween from READY_TOUCH, and Closed destroys the popup once the shadow has
 * faded.
 */
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.SceneManagement;

public class ScriptPopupRanking_Detail : MonoBehaviour
{
    public enum UI_STATE
    {
        CREATED,
        READY_TOUCH,
        CLOSE_ANI,
        CLOSED
    }


    public enum ROW_TYPE
    {
        ITEM,
        MSG,
        VISIT
    }

    public UI_STATE m_UI_SATATE;

    public UILabel m_titleLabel;
    public GameObject m_sprite_shadow;
    public GameObject m_info_panel;
    public GameObject m_info_table;
    public GameObject m_row_info;

    /// <summary>
    /// Set by Parsing_Info and cleared by the next Update, which repositions the table after the
    /// rows are added.
    /// </summary>
    private bool m_tableinfoRepaint;

    // 새롭게 초기화
    void Start()
    {
        m_UI_SATATE = UI_STATE.CREATED;
        // The template is hidden; each cloned row is activated after parenting.
        m_row_info.SetActive(false);
    }

    public void Init(string _title, string _info)
    {
        m_titleLabel.GetComponent<UILabel>().text = _title;

        Parsing_Info(_info);
    }

    public struct item_obj
    {
        public ROW_TYPE type;
        public string mail_id;
        public DateTime date;
        public bool is_new;
        public string sander_id;
        public string sander_nick;
        public string title;
        public string text;
        public string attach;
    }

    // 동기화 임시 공유방법임.
    void Update()
    {
        if (m_tableinfoRepaint)
        {
            m_tableinfoRepaint = false;
            m_info_table.GetComponent<UITable>().Reposition();
            m_info_panel.GetComponent<UIScrollView>().ResetPosition();
        }

        switch (m_UI_SATATE)
        {
            case UI_STATE.CREATED:
                // Touch stays blocked until the shadow fade-in component has disabled itself.
                if (m_sprite_shadow.GetComponent<TweenAlpha>().isActiveAndEnabled == false)
                {
                    m_UI_SATATE = UI_STATE.READY_TOUCH;
                }
                break;

            case UI_STATE.READY_TOUCH:
                break;
        }

        // 인터렉션 가능 상태에서만 BACK 버튼 입력 처리
        if (m_UI_SATATE == UI_STATE.READY_TOUCH && STM.I.Is_PRESS_BACK(this))
        {
            Close();
        }
    }

    /// <summary>
    /// 인포 파싱
    /// </summary>
    /// <param name="_text"></param>
    void Parsing_Info(string _text)
    {
        // The text is parsed from its beginning: a count, then per rule a condition type, a value
        // and a comma list of id:count items.
        MSG_paser msg = new MSG_paser(_text);

        m_tableinfoRepaint = true;

        string countText = msg.NextToken();
        int count = int.Parse(countText);

        for (int i = 0; i < count; i++)
        {
            try
            {
                string conditionType = msg.NextToken();
                string conditionValue = msg.NextToken();
                string[] itemList = msg.NextToken().Split(',');

                GameObject tempObj = Instantiate(m_row_info);

                foreach (string temp in itemList)
                {
                    string item_key = temp.Split(':')[0];
                    string item_count = temp.Split(':')[1];

                    int item_row = -1;
                    // Gold, gem and heart map to rows 0 to 2. Other ids must be numeric and found
                    // in the item table; non-numeric ones are skipped.
                    switch (item_key)
                    {
                        case "gold": item_row = 0; break;
                        case "gem": item_row = 1; break;
                        case "heart": item_row = 2; break;
                        default:
                            int parse = 0;
                            if (!int.TryParse(item_key, out parse))
                            {
                                continue;
                            }
                            item_row = STM.I.Table_FindRow("item", 0, parse.ToString());
                            break;
                    }

                    if (item_row == -1)
                    {
                        Debug.LogError("Design_AttachSlot 에러 {서버와 클라간 아이템 테이블 불일치 [id:" + item_key + "]}");
                        continue;
                    }

                    // The label is built from the raw value: a value of 10 under the percent type
                    // reads "In the 10% Rank". Unknown types use that same wording.
                    switch (conditionType)
                    {
                        case "A% 이내":
                        default: tempObj.transform.Find("Label_순위").GetComponent<UILabel>().text = "In the " + conditionValue + "% Rank"; break;
                        case "A점 이상": tempObj.transform.Find("Label_순위").GetComponent<UILabel>().text = conditionValue + " Score Higher"; break;
                        case "A위 이내": tempObj.transform.Find("Label_순위").GetComponent<UILabel>().text = conditionValue + " Rank Higher"; break;
                        case "A위 이외": tempObj.transform.Find("Label_순위").GetComponent<UILabel>().text = conditionValue + " Rank Lower"; break;
                    }

                    // Item table column 4 gives the name, column 2 the atlas folder under
                    // NguiAtlas, and column 3 the sprite.
                    tempObj.transform.Find("Label_아이템명").GetComponent<UILabel>().text = STM.I.Table_Text("item", 4, item_row);
                    tempObj.transform.Find("Label_갯수").GetComponent<UILabel>().text = "x" + item_count;

                    string path = "NguiAtlas/" + STM.I.Table_Text("item", 2, item_row);
                    tempObj.transform.Find("Sprite_아이콘").GetComponent<UISprite>().atlas = Resources.Load(path, typeof(UIAtlas)) as UIAtlas;
                    tempObj.transform.Find("Sprite_아이콘").GetComponent<UISprite>().spriteName = STM.I.Table_Text("item", 3, item_row);

                    // Only the first resolvable item fills the row; if none resolves, the row is
                    // still added with its template text.
                    break;
                }

                tempObj.transform.parent = m_info_table.transform;
                tempObj.transform.localScale = m_info_table.transform.localScale;
                tempObj.SetActive(true);
            }
            catch (Exception e)
            {
                Debug.Log("ScriptPopupMail.파싱 [" + i + "]열 에러:" + e.Message);
                // Rethrowing stops building further rows and skips the time parsing.
                throw;
            }
        }

        // 초기화 시간
        try
        {
            string finishTime = msg.NextToken();

            if (!string.IsNullOrEmpty(finishTime))
            {
                TimeSpan ts = DateTime.ParseExact(finishTime, "yyyy-MM-dd-HH", CultureInfo.InvariantCulture) - DateTime.Now;

                finishTime = string.Empty;
                if (ts.Days > 0)
                {
                    finishTime = finishTime + ts.Days + "d ";
                }
                if (ts.Hours > 0)
                {
                    finishTime = finishTime + ts.Hours + "h ";
                }

                finishTime = finishTime + ts.Minutes + "m ";
            }
        }
        catch (Exception e)
        {
            Debug.Log("랭킹 초기화가 없는 영구테이블:" + e.Message);
        }
    }

    public void Close()
    {
        // The state check plus CLOSE_ANI make repeat calls no-ops, so the tween plays once.
        if (m_UI_SATATE != UI_STATE.READY_TOUCH)
            return;

        m_UI_SATATE = UI_STATE.CLOSE_ANI;

        GetComponent<UIPlayTween>().Play(true);

        Debug.Log("랭킹 닫기 요청");
    }

    public void Closed()
    {
        // Destroys only when the shadow alpha is below 0.1, so earlier calls do nothing.
        if (m_sprite_shadow.GetComponent<UISprite>().alpha < 0.1f)
        {
            m_UI_SATATE = UI_STATE.CLOSED;
            Destroy(gameObject);
        }
    }
}
