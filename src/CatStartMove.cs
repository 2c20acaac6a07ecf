/*
 * Collects the CarMove of each direct child at Start, and ActiveCar sets every one moving.
 * ActiveCar relies on Start having run, and on every child having a CarMove.
 */
using UnityEngine;

public class CatStartMove : MonoBehaviour
{
    CarMove[] carMove;             //이동시킬 차.

    void Start()
    {
        carMove = new CarMove[transform.childCount];                //해당 클리어자동차의 출력 개수
        for (int i = 0; i < this.transform.childCount; i++)
        {
            carMove[i] = this.transform.GetChild(i).GetComponent<CarMove>();            
        }

    }

    public void ActiveCar()
    {
        foreach (CarMove car in carMove)
        {
            car.CarActive();
        }
    }
}
