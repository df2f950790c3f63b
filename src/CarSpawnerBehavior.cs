/*
 * Spawns cars on a timer that reschedules itself. Start sums the relative probabilities. Each
 * spawnCar picks a prefab by weighted roll, tints its model with a random color, starts its
 * animation, destroys it after four seconds and schedules the next spawn within the
 * time_between_cars range.
 */
using UnityEngine;

public class CarSpawnerBehavior : MonoBehaviour {
    public float initial_delay;
    public Vector2 time_between_cars;
    private float total_car_probability;
    public CarData[] m_car_data;
    public Color[] car_colors;
    
	// Use this for initialization
	void Start () {
        Invoke("spawnCar", initial_delay);

        total_car_probability = 0.0f;
        for (int i = 0; i < m_car_data.Length; i++)
        {
            total_car_probability += m_car_data[i].relative_probability;
        }
		
	}
	
	// Spawns a car, then schedules the next one
	void spawnCar () {
        if (m_car_data.Length == 0)
        {
            Debug.Log("No Car Prototypes!");
            // Returning here schedules no further spawn, so spawning stops for good.
            return;
        }

        int index = 0;
        // Weighted pick: with weights 1 and 3 the total is 4, and a roll of 2.5 passes step sum 1
        // but falls under 4, so index is 1. If all weights are zero, nothing matches and index
        // stays 0.
        float dice_roll = Random.Range(0.0f, total_car_probability);
        float step_sum = 0.0f;
        for (int i = 0; i < m_car_data.Length;i++ )
        {
            step_sum += m_car_data[i].relative_probability;
            if (dice_roll < step_sum)
            {
                index = i;
                break;
            }
        }

        GameObject new_car = Instantiate(m_car_data[index].car_prefab, new Vector3(70.0f, 0.0f, 0.0f), Quaternion.Euler(new Vector3(0.0f, -51.0f, 0.0f))) as GameObject;
        Color new_color = car_colors[Random.Range(0, car_colors.Length)];
        Transform car_model = new_car.transform.FindChild("car").FindChild("car");
        if (car_model != null)
        {
            car_model.gameObject.renderer.material.SetColor("_Color", new_color);
        }
        new_car.transform.FindChild("car").GetComponent<Animator>().SetTrigger("start");
        Destroy(new_car, 4.0f);

        float new_time_window = Random.Range(time_between_cars.x, time_between_cars.y);
        Invoke("spawnCar", new_time_window);
	}

    [System.Serializable]
    public class CarData
    {
        public GameObject car_prefab;
        public float relative_probability;
    }
}
