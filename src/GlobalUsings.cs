// UIManager and SceneManager live in namespace Main; most screens name UIManager without
// `using Main;`.
global using Main;
