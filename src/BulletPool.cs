/*
 * Creates a fixed ring of inactive bullets under this object at Start and hands them out in
 * round-robin order. A shot reuses the oldest bullet even if it is still flying.
 */
using System.Collections.Generic;
using UnityEngine;

public class BulletPool : MonoBehaviour
{
    [SerializeField]
    public GameObject bulletPrefab;

    private int nextIndex;
    public int size = 5;        // 총알 생성 갯수

    private List<GameObject> pool_list = new List<GameObject>();

    void Start()
    {
        for (int i = 0; i < size; i++)
        {
            GameObject newObj = Instantiate(bulletPrefab);
            newObj.transform.SetParent(transform, false);   // 안전하게 자식으로 붙이기
            newObj.SetActive(false);
            pool_list.Add(newObj);
        }
    }
    
    public void Disable() { foreach (GameObject bullet in pool_list) { bullet.SetActive(false); } }

    public GameObject BulletShot(Vector3 pos)
    {
        // Wraps to the first bullet after size shots, so size must match the count created in
        // Start.
        if (nextIndex >= size) nextIndex = 0;
        Rigidbody rb = pool_list[nextIndex].GetComponent<Rigidbody>();
        // Deactivating before repositioning makes the reused bullet go through disable and enable
        // again.
        pool_list[nextIndex].SetActive(false);

        rb.velocity = Vector3.zero;

        pool_list[nextIndex].transform.position = pos;
        pool_list[nextIndex].transform.localEulerAngles = new Vector3(0f, 0f, Random.Range(0f, 270f));
        
        pool_list[nextIndex].SetActive(true);

        GameObject bullet = pool_list[nextIndex];
        nextIndex++;
        return bullet;
    }
}
