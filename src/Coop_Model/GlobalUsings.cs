// The packets at the top of src derive from Coop_Model_Base and read the ACK and action-skip packets
// without naming the Coop_Model namespace that holds them.
global using Coop_Model;
