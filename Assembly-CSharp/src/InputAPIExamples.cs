/*
 * Shows defining an input context gated on Space being held, declaring it on the attached input
 * interface, and polling its keyboard each frame.
 */
using UnityEngine;

[RequireComponent(typeof(UserInputInterface))]
public class InputAPIExamples : MonoBehaviour
{
    [SerializeField]
    UserInputInterface _input;
    TestContext _context;

    public class TestContext : Engine.Input.InputContext
    {
        public TestContext()
        {
            this.AddCriteria(
                () => Engine.Input.InputDevices.Keyboard.Key(KeyCode.Space).IsHeld);
        }
    }

    void Start()
    {
        _context = new TestContext();
        _input.DeclareContext(_context);
    }

    void Update()
    {
        if (_context.Keyboard.Key(KeyCode.A).JustPressed)
        {
            Debug.Log("Someone pressed A!");
        }
    }

    void Awake()
    {
        _input = GetComponent<UserInputInterface>();
        // Awake runs before Start, which then replaces this context with a newly declared one.
        _context = _input.Context<TestContext>();
    }
}
