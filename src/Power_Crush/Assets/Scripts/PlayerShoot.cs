/*
 * Runs the player's gun. Holding the left mouse button fires a bullet every 0.1 seconds from a
 * 30-round magazine, and a reload refills it from the reserve held in maxAmmo after 2.5 seconds of
 * accumulated frames. Update reads input, starts or stops the firing coroutine, advances the
 * reload through ReloadGun and copies ammo and the reload timer to the UI. Firing and reloads only
 * start while Time.timeScale is 1.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;


public class PlayerShoot : MonoBehaviour
{
    public GameObject bulletPrefab;
    public Transform bulletSpawn;
    public float bulletSpeed;
    public int maxAmmo = 300;
    public int ammo = 30;
    public int currentAmmo;
    [SerializeField]
    private float counter = 0f;
    [SerializeField]
    private bool isReloading = false;
    [SerializeField]    
    private bool manualReload = false;
    [SerializeField]
    private bool disableReload = false;
    public TextMeshProUGUI ammoText;
    public GameObject reloadText;
    public Slider reloadSlider;
    public GameObject reloadSliderToggle;
    private float maxCounter = 2.5f;

    // Start is called before the first frame update
    void Start()
    {
        reloadSlider.maxValue = maxCounter;
        reloadSlider.value = counter;
    }


    // Update is called once per frame
    void Update()
    {
        //Shooting//
        if(Input.GetKeyDown(KeyCode.Mouse0) && !isReloading && ammo > 0 && Time.timeScale == 1)
        {
            StartCoroutine(ShootFast());
        }
        else if(Input.GetMouseButtonUp(0) || ammo == 0 && Time.timeScale == 1)
        {
            StopAllCoroutines();
        }

        //Reloading//
        if(ammo == 0 && !disableReload && Time.timeScale == 1|| manualReload && !disableReload && Time.timeScale == 1)
        {
            reloadSliderToggle.SetActive(true);
            ReloadGun();
        }
        //Manual Reload//
        if(Input.GetKeyDown(KeyCode.R) && ammo <= 29 && Time.timeScale == 1)
        {
            manualReload = true;
            StopAllCoroutines();
        }
        ammoText.text = "Ammo: " + ammo.ToString() + "/" + maxAmmo.ToString();

        //Slider Update//
        if(reloadSlider.value != counter)
        {
            reloadSlider.value = counter;
        }

        // ReloadGun reads currentAmmo on the next frame.
        currentAmmo = ammo;
        if (maxAmmo > 300)
        {
            maxAmmo = 300;
        }
    }
    IEnumerator ShootFast()
    {
        while(true)
        {
            Shoot();
            yield return new WaitForSeconds(0.1f);
        }
    }
    void Shoot()
    {
        GameObject bullet = Instantiate(bulletPrefab, bulletSpawn.transform.position, bulletPrefab.transform.rotation);
        ammo--;
        Rigidbody bulletRigidbody = bullet.GetComponent<Rigidbody>();
        if(bulletRigidbody != null)
        {
            bulletRigidbody.velocity = bulletSpawn.forward * bulletSpeed;
        }
        else
        {
            Debug.LogWarning("Bullet prefab does not have a Rigidbody component.");
        }
        
    }
    void ReloadGun()
    {
        // Tops the magazine up to 30 without exceeding the reserve. With 12 rounds and maxAmmo 50,
        // 18 are moved, leaving 30 and 32. When nothing is needed, no timer runs.
        int ammoNeeded = Mathf.Min(30 - currentAmmo, maxAmmo);
        if(ammoNeeded > 0)
        {
            counter += Time.deltaTime;
            isReloading = true;
            reloadText.SetActive(true);
            if(counter >= maxCounter)
            {
                reloadSliderToggle.SetActive(false);
                isReloading = false;
                ammo += ammoNeeded;
                maxAmmo -= ammoNeeded;
                // Once the reserve is spent, disableReload stays set, so no further reload can
                // begin.
                if(maxAmmo <= 0)
                {
                    maxAmmo = 0;
                    disableReload = true;
                }
                counter = 0f;
                manualReload = false;
                reloadText.SetActive(false);
            }
        }
    }

    

}
