/*
 * Runs a three-button slide-out menu (slide arrow, stop, CP) driven by arcade keys. SlideArrow
 * plays the right slide and selects Stop. AnimationPause sets Game_Mgr.bStopSlide and waits until
 * other code clears it, then slides the menu back left and reselects the arrow. L and R move only
 * between Stop and CP, U and D clear the pause flag, and S activates the selected button. eSelect
 * and the Img_ButtonSelect highlight are kept in step through MoveSelectTab.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SlideButton : MonoBehaviour
{
    /// <summary>
    /// The values 0 to 2 are also what MoveButtonSelect accepts as its integer argument.
    /// </summary>
    private enum SELECTTAB
    {
        SELECTTAB_SlideArrow = 0,
        SELECTTAB_Stop,
        SELECTTAB_CP,
    };

    private SELECTTAB eSelect;

    public GameObject Btn_SlideArrow;
    public GameObject Btn_Stop;
    public GameObject Btn_CP;
    [SerializeField] private GameObject Img_ButtonSelect;

    public void initialize()
    {
        gameObject.SetActive(true);
        eSelect = SELECTTAB.SELECTTAB_SlideArrow;
        Game_Mgr.ButtonSelected(Img_ButtonSelect, Btn_SlideArrow);
    }

    public void SlideArrow()
    {
        gameObject.GetComponent<Animator>().Play("RightSlide");
        // bSlide stays true until StopSlideCheck or Release clears it.
        Game_Mgr.bSlide = true;
        eSelect = SELECTTAB.SELECTTAB_Stop;
        Game_Mgr.ButtonSelected(Img_ButtonSelect, Btn_Stop);
    }

    public void Stop()
    {
        // Setting bStopTimer makes Page3's timer coroutine record the time and stop before the
        // stop dialog opens.
        Game_Mgr.bStopTimer= true;
        Game_Mgr.DialogStart(Game_Mgr.DIALOG_MESSAGE.DIALOG_Stop);
    }

    public void CP()
    {
        Game_Mgr.Instance.QuitGame();
    }

    public void AnimationPause()
    {
        Game_Mgr.bStopSlide = true;

        StartCoroutine(StopSlideCheck());

    }

    /// <summary>
    /// The do-while yields at least one frame before testing the flag. Page3.OnClickEvent and the U
    /// and D keys are what clear it.
    /// </summary>
    IEnumerator StopSlideCheck()
    {
        do
        {
            yield return null;
        } while (Game_Mgr.bStopSlide == true);

        // Once the pause ends, the slide flag is cleared, the menu slides back left and the
        // selection returns to the arrow.
        Game_Mgr.bSlide = false;

        gameObject.GetComponent<Animator>().Play("LeftSlide");              //다시 왼쪽으로
        eSelect = SELECTTAB.SELECTTAB_SlideArrow;
        Game_Mgr.ButtonSelected(Img_ButtonSelect, Btn_SlideArrow);
    }

    public void OnArcadePush(string keys)
    {
        if(keys=="L")
        {
            // L only steps back from CP to Stop, and R only steps from Stop to CP. From the slide
            // arrow, neither key changes the selection.
            if (eSelect == SELECTTAB.SELECTTAB_CP) 
                eSelect--;
        }
        else if(keys=="R")
        {
            if (eSelect == SELECTTAB.SELECTTAB_Stop)  
                eSelect++;
        }
        else if(keys =="U")
        {
            // U and D behave the same: either one ends the pause while Stop or CP is selected.
            if ((eSelect == SELECTTAB.SELECTTAB_Stop) || (eSelect == SELECTTAB.SELECTTAB_CP))
            {
                Game_Mgr.bStopSlide = false;
            }
        }
        else if(keys == "D")
        {
            if ((eSelect == SELECTTAB.SELECTTAB_Stop) || (eSelect == SELECTTAB.SELECTTAB_CP))
            {
              
                Game_Mgr.bStopSlide = false;
            }
        }
        else if(keys =="S")
        {
            switch(eSelect)
            {
                case SELECTTAB.SELECTTAB_SlideArrow:
                    SlideArrow();
                    break;
                case SELECTTAB.SELECTTAB_Stop:
                    Stop();
                    break;
                case SELECTTAB.SELECTTAB_CP:
                    CP();
                    break;
            }

            // The button sound plays after every S press, whichever button is selected.
            Game_Mgr.PlayUISound();
        }

        // Runs after every key, including unrecognised ones, so the highlight always matches
        // eSelect.
        MoveSelectTab();
        
    }

    public void Release()
    {
        // Rebind puts the Animator back in its default state before the menu is hidden, so the
        // next show starts unslid.
        gameObject.GetComponent<Animator>().Rebind();
        Game_Mgr.bStopSlide = false;
        Game_Mgr.bSlide = false;
        gameObject.SetActive(false);
    }


    public void MoveSelectTab()
    {
        switch (eSelect)
        {
            case SELECTTAB.SELECTTAB_SlideArrow:
                Game_Mgr.ButtonSelected(Img_ButtonSelect, Btn_SlideArrow);
                break;
            case SELECTTAB.SELECTTAB_Stop:
                Game_Mgr.ButtonSelected(Img_ButtonSelect, Btn_Stop);
                break;
            case SELECTTAB.SELECTTAB_CP:
                Game_Mgr.ButtonSelected(Img_ButtonSelect, Btn_CP);
                break;
        }
    }

    public void SetScale(float _scale)
    {
        // Scales the parent uniformly, so the whole menu grows or shrinks together.
        transform.parent.localScale = new Vector3(_scale, _scale, _scale);
    }

    public void MoveButtonSelect(int iSelectTab)
    {
        // There is no range check. A value outside 0 to 2 matches no case in MoveSelectTab, so the
        // highlight stays where it was.
        eSelect = (SELECTTAB)iSelectTab;
        MoveSelectTab();
    }
}
